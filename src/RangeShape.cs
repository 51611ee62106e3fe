/// <summary>
/// Shape of an effect range: circle or square.
/// </summary>
public enum RangeShape {
    Circle, Square
}
