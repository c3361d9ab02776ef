/// <summary>
/// A car's state: Race drives (cardrive.Update), Menu takes no input, Reset and GridReset follow the
/// return path.
/// </summary>
public enum PlayerStates
{
    Race,
    Menu,
    Reset,
    GridReset
}
