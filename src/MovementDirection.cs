/*
 * Represents a sideways move as one of two shared instances, Right and Left, which are compared by
 * reference. From(lane).To(target) places both lanes in Left, Middle, Right order. It returns
 * Right when the target lies further right, Left when further left, and null when both are the
 * same lane. It accepts both LanePosition and Controller.Position values through parallel lookup
 * tables.
 */
using UnityEngine;

public class MovementDirection {

	/// <summary>
	/// The private constructor means these two are the only instances, so reference equality
	/// identifies the direction.
	/// </summary>
	private static readonly MovementDirection right = new MovementDirection();
	private static readonly MovementDirection left = new MovementDirection();

	private MovementDirection() {}

	public static MovementDirection Right {
		get { return right; }
	}
	public static MovementDirection Left {
		get { return left; }
	}

	public static MovementDirectionHelper From(LanePosition fromLane){
		return new MovementDirectionHelper(fromLane);
	}

	public class MovementDirectionHelper {

		private int fromLaneIndex;

		/// <summary>
		/// The order of these arrays defines direction: a higher index means further right.
		/// </summary>
		static LanePosition[] lanes = new LanePosition[]{LanePosition.Left, LanePosition.Middle, LanePosition.Right};
		static Controller.Position[] oldLanes = new Controller.Position[]{ Controller.Position.Left, Controller.Position.Middle, Controller.Position.Right };

		public MovementDirectionHelper(LanePosition fromLane){
			fromLaneIndex = getIndexFromLane (fromLane);
		}

		public MovementDirection To(Controller.Position toLane){
			int toLaneIndex = getIndexFromLane (toLane);
			if(toLaneIndex == fromLaneIndex)
				return null;
			return toLaneIndex > fromLaneIndex ? MovementDirection.right : MovementDirection.left;
		}

		public MovementDirection To(LanePosition toLane){
			int toLaneIndex = getIndexFromLane (toLane);
			if(toLaneIndex == fromLaneIndex)
				return null;
			return toLaneIndex > fromLaneIndex ? MovementDirection.right : MovementDirection.left;
		}

		private int getIndexFromLane(LanePosition lanePosition){
			int i = 0;
			// A lane not in the table yields 3, the array length, which counts as right of every
			// listed lane.
			for(; i < lanes.Length && lanes[i] != lanePosition; i++) ;
			return i;
		}

		private int getIndexFromLane(Controller.Position lanePosition){
			int i = 0;
			for(; i < oldLanes.Length && oldLanes[i] != lanePosition; i++) ;
			return i;
		}
	}
}
