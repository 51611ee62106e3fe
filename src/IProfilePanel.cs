/// <summary>
/// Profile editor panel callbacks.
/// </summary>
public interface IProfilePanel {
    void SelectHair(int data);
    void Select(int data); //표정
    void UpdatePage(); //UIPage 생성될 때 호출
    void AddLogo(int count);
}
