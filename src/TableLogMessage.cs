/// <summary>
/// One table log line and whether the server sent it.
/// </summary>
public class TableLogMessage {

	public bool isServerMessage;

	public string message;

}
