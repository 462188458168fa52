/// <summary>
/// A car that follows the player; moving obstacles stop when it hits them.
/// </summary>
public class ControllerEnemyFollow : Controller {
}
