/// <summary>
/// The three lanes; each is a single instance, so lanes can be compared by reference.
/// </summary>
public class LanePosition {

	public const float LaneWidth = 2.5f;

	public static readonly LanePosition Left = new LanePosition (0, -LaneWidth);
	public static readonly LanePosition Middle = new LanePosition (1, 0f);
	public static readonly LanePosition Right = new LanePosition (2, LaneWidth);
	public static readonly LanePosition[] Lanes = new LanePosition[]{ Left, Middle, Right };

	private int index;
	private float central;

	private LanePosition(int index, float central){
		this.index = index;
		this.central = central;
	}

	public float CentralLanePosition {
		get { return central; }
	}

	public float RotationThreshold {
		get { return 0.5f; }
	}

	/// <summary>
	/// A lane change ends 0.3 short of an outer lane's centre (the side move turns back past the
	/// centre), or within 0.3 of the middle lane's.
	/// </summary>
	public float MovementThreshold {
		get { return this == Middle ? 0.3f : -0.3f; }
	}

	/// <summary>
	/// The lane one step in the direction, or this lane for no direction or at the edge of the road.
	/// </summary>
	public LanePosition LaneOn(MovementDirection direction){
		if (direction == null)
			return this;
		int target = index + (direction == MovementDirection.Right ? 1 : -1);
		return target < 0 || target >= Lanes.Length ? this : Lanes[target];
	}
}
