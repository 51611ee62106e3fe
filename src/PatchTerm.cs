/// <summary>
/// How often patches come: rarely, normally or often.
/// </summary>
public enum PatchTerm {
    Rarely, Normal, Often
}
