/// <summary>
/// Whether ultimate use is linked.
/// </summary>
public enum LinkType {
    None, // 미사용
    NotUltLink, // 궁사용X
    UltLink, // 궁사용O
}
