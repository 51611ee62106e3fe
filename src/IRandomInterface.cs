/// <summary>
/// Random source with integer and float Range overloads taking a min and a max.
/// </summary>
public interface IRandomInterface {
    int Range(int min, int max);
    float Range(float min, float max);
}
