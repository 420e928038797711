/// <summary>
/// The answer of a confirm dialog that the table checks, equal to ModalDialog's option.
/// </summary>
public class GMTypes
{
	public enum yesno
	{
		YES = ModalDialog.OPTION_YES,
	}
}
