/// <summary>
/// Lists touch phases numbered from 0; MAX, equal to 3, counts them.
/// </summary>
public enum TouchState
{
    TouchBegan = 0,
    TouchMoved,
    TouchEnded,
    MAX
}
