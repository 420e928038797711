/// <summary>
/// Answers of a confirm dialog, equal to ModalDialog's options.
/// </summary>
public class GMTypes
{
	public enum yesno
	{
		YES = ModalDialog.OPTION_YES,
		NO = ModalDialog.OPTION_NO,
	}
}
