/*
 * Represents a chat or broadcast message whose text arrives Base64-encoded. Decoding turns the
 * bytes into UTF-8 text, strips anything between '<' and '>', and removes newlines.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

public class GameMessage
{

	public const string TYPE_CHAT = "chat";
	public const string TYPE_BROADCAST = "broadcast";

	public string type; // type
	public int id; // msgGID
	public string player; // player
	public string message; // message

	public GameMessage () { }

	public GameMessage( string value, string type )
	{
		this.type = type;
		if ( !string.IsNullOrEmpty( value ) )
		{
			// Remove HTML
			byte[] decoded = Convert.FromBase64String( value );
			string msg = System.Text.Encoding.UTF8.GetString( decoded );
			// The non-greedy match removes each tag separately, so "<b>hi</b>" followed by a
			// newline becomes "hi".
			message = Regex.Replace( msg, "<.*?>", string.Empty ).Replace( "\n", string.Empty );
		}
		else
		{
			message = string.Empty;
		}
	}

	public void processData( string dataStr )
	{
		string[] dataArr = dataStr.Split( ',' );

		foreach ( var item in dataArr )
		{
			// Each comma-separated item must contain '='. Only the first '=' is used, so Base64
			// padding '=' stays in the value.
			int posEqual = item.IndexOf( "=" );
			int afterEqual = posEqual + 1;

			string key = item.Substring( 0, posEqual );
			string value = item.Substring( afterEqual );

			setValue( key, value );
		}
	}

	private void setValue( string key, string value )
	{
		// Unknown keys are ignored.
		switch ( key )
		{
			case "type":
				type = value;
				break;
			case "message":
				byte[] decoded = Convert.FromBase64String( value );
				string msg = System.Text.Encoding.UTF8.GetString( decoded );
				message = Regex.Replace( msg, "<.*?>", string.Empty ).Replace( "\n", string.Empty );
				break;
			case "id":
				id = int.Parse( value );
				break;
			case "player":
				player = value;
				break;
		}
	}

}
