/// <summary>
/// A visited village's troops behave as they would at home.
/// </summary>
public class VisitModeTroopController : CanvasTroopController
{
}
