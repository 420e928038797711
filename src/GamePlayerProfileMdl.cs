/*
 * Parses a profile string "site|position|first^last|avatar|nickname" and joins the name parts for
 * display.
 */
using System;
using UnityEngine;

public class GamePlayerProfileMdl
{
	private string firstname;
	private string lastname;
	public GamePlayerProfileMdl () { }
	public int site_id { get; set; }
	public int position { get; set; }
	public string avatar { get; set; }
	public string nickname { get; set; }

	public void processData( string dataStr )
	{
		string[] dataArr = dataStr.Split( '|' );
		site_id = int.Parse( dataArr [ 0 ] );
		position = int.Parse( dataArr [ 1 ] );
		string[] dataName = dataArr[ 2 ].Split( '^' );
		// With no '^' or more than one, firstname is the first part and lastname is empty.
		if( dataName.Length == 2){
			firstname = dataName [ 0 ];
			lastname = dataName [ 1 ];
		}else{
			firstname = dataName [ 0 ];
			lastname = string.Empty;
		}

		avatar = dataArr [ 3 ];
		nickname = dataArr [ 4 ];
	}
	public string fullname
	{
		get
		{
			// Trim drops the joining space when lastname is empty.
			return ( firstname + " " + lastname ).Trim();
		}
		
	}
}
