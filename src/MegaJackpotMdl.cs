/*
 * Reads a comma-separated list of "type|amount" pairs and keeps the amount of the first pair whose
 * type equals idx_play. If no pair matches, mjp_amt keeps its previous value.
 */
using System;
using System.Globalization;

public class MegaJackpotMdl 
{
    public double mjp_amt = 0.0;
    private int idx_play;
    
    public MegaJackpotMdl(){}
    
    public void processData(string dataStr) 
    {
        string[] arr_data = dataStr.Split(',');
        foreach (string data in arr_data) 
        {
            string[] jp_arr = data.Split('|');
            int mdlTipo =  int.Parse(jp_arr[0]);
            // The loop stops at the first match, so later duplicates of the same type are ignored.
            if (mdlTipo == idx_play) 
            {
                mjp_amt = double.Parse(jp_arr[1], CultureInfo.InvariantCulture);    
                break;
            }
        }
    }
}
