/// <summary>
/// The box that asks what to do when the saved data and the account's copy disagree; shown like any
/// other message box.
/// </summary>
public class TextBoxShowerSync : TextBoxShower
{
}
