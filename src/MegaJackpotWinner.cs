/*
 * Parses one pipe-delimited jackpot win record with five fields in this order: table id, table
 * name, user id, amount and pot type. The user id string is also copied into winner.
 */
using System;
using System.Globalization;

public class MegaJackpotWinner 
{
    public int tableId;
    public string tableName;
    private string username;
    private string userid;
    public double amount;
    public int pot_type;
    public string winner;
    
    public MegaJackpotWinner(){}
    
    public void processData(string dataStr) 
    {
        string[] str_arr = dataStr.Split('|');
        tableId = int.Parse(str_arr[0]);
        tableName = str_arr[1];
        userid = str_arr[2];
        amount = double.Parse(str_arr[3], CultureInfo.InvariantCulture);
        pot_type = int.Parse(str_arr[4]);
        winner = userid;
    }
}
