using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A line from the game server: "key=value" parts joined by ';', split at the first '='. Each model
/// keeps its own format in its own part: "gm" a GameMdl, "msg" a GameMessage, "mjp" the megajackpot
/// amounts, "mjw" a megajackpot winner, "games" GameMdl entries joined by '~', and "acc" the
/// account: balance|avatar|picture|daily bonus|next bonus|max bonus|bonus count.
/// The tutorial's custom values stand in for the parsed ones when set.
/// </summary>
public class ResponseCommand
{
	public const char GAMES_SEP = '~';

	private int _command;
	private int _commandRst;
	private GameMdl _gameMdl;
	private List<GameMdl> _games;
	private Dictionary<string, string> _parts = new Dictionary<string, string>();

	public int? customCommand { get; set; }
	public int? customCommandRst { get; set; }
	public GameMdl customGameMdl { get; set; }

	public ResponseCommand(string respStr)
	{
		foreach (string part in respStr.Split(SendCommand.PART_SEP))
		{
			int posEqual = part.IndexOf('=');
			if (posEqual > 0)
			{
				_parts[part.Substring(0, posEqual)] = part.Substring(posEqual + 1);
			}
		}
		int.TryParse(getPart("cmd"), out _command);
		int.TryParse(getPart("rst"), out _commandRst);
		if (getPart("gm") != null)
		{
			_gameMdl = new GameMdl();
			_gameMdl.processData(getPart("gm"));
		}
	}

	private string getPart(string key)
	{
		string value;
		return _parts.TryGetValue(key, out value) ? value : null;
	}

	public int commandProperty
	{
		get { return customCommand ?? _command; }
		set { _command = value; }
	}

	public int commandRst
	{
		get { return customCommandRst ?? _commandRst; }
	}

	public string csidProperty
	{
		get { return getPart("csid"); }
	}

	public GameMdl gameMdlProperty
	{
		get { return customGameMdl ?? _gameMdl; }
	}

	public GameMessage gameMdlMessage
	{
		get
		{
			if (getPart("msg") == null)
			{
				return null;
			}
			GameMessage message = new GameMessage();
			message.processData(getPart("msg"));
			return message;
		}
	}

	/// <summary>Parsed once, on first use; the count reads the same list.</summary>
	public List<GameMdl> gridGamesProperty
	{
		get
		{
			if (_games == null)
			{
				_games = new List<GameMdl>();
				if (!string.IsNullOrEmpty(getPart("games")))
				{
					foreach (string gameStr in getPart("games").Split(GAMES_SEP))
					{
						GameMdl game = new GameMdl();
						game.processData(gameStr);
						_games.Add(game);
					}
				}
			}
			return _games;
		}
	}

	public int gridGamesCountProperty
	{
		get { return gridGamesProperty.Count; }
	}

	public MegaJackpotMdl megajackpotMdlProperty
	{
		get
		{
			MegaJackpotMdl mjp = new MegaJackpotMdl();
			if (!string.IsNullOrEmpty(getPart("mjp")))
			{
				mjp.processData(getPart("mjp"));
			}
			return mjp;
		}
	}

	public MegaJackpotWinner megajackpotWinnerProperty
	{
		get
		{
			if (string.IsNullOrEmpty(getPart("mjw")))
			{
				return null;
			}
			MegaJackpotWinner winner = new MegaJackpotWinner();
			winner.processData(getPart("mjw"));
			return winner;
		}
	}

	/// <summary>
	/// Puts the account part, when the line has one, into the profile: all of it at login, else the balance.
	/// </summary>
	public void applyAccount(AccountProfile profile)
	{
		if (string.IsNullOrEmpty(getPart("acc")))
		{
			return;
		}
		string[] acc = getPart("acc").Split('|');
		profile.balance = double.Parse(acc[0], CultureInfo.InvariantCulture);
		if (commandProperty != ConstantUtils.CMD_LOGIN)
		{
			return;
		}
		profile.avatar = int.Parse(acc[1]);
		profile.profilePic = acc[2];
		profile.dailyBonus = new DailyBonusMdl();
		profile.dailyBonus.dailyBonus = double.Parse(acc[3], CultureInfo.InvariantCulture);
		profile.dailyBonus.nextBonus = double.Parse(acc[4], CultureInfo.InvariantCulture);
		profile.dailyBonus.maxBonus = double.Parse(acc[5], CultureInfo.InvariantCulture);
		profile.dailyBonus.maxCount = int.Parse(acc[6]);
	}
}
