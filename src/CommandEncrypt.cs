/*
 * Obscures command strings by XOR-ing each character with a repeating key and wrapping the result
 * in Base64 through System.Convert. CmdDecrypt runs the steps in reverse, Base64 first and then
 * the same XOR, which is its own inverse.
 */
using System;
using System.Text;
using UnityEngine;

public class CommandEncrypt {
    private string _encryptKey = string.Empty;

    /// <summary>
    /// Write-only. Set it to a non-empty key before encrypting or decrypting any non-empty text,
    /// because the key index is taken modulo its length.
    /// </summary>
    public string encryptKey {
        set {
            this._encryptKey = value;
        }
    }

    public string CmdEncrypt(string cmdStr) {
        string cmdStrXOR = this.XORCmd(cmdStr);
        string encryptStr = this.Base64Encode(cmdStrXOR);
        return encryptStr;
    }

    public string CmdDecrypt(string cmdStr) {
        string decryptStr = this.Base64Decode(cmdStr);
        string cmdStrXOR = this.XORCmd(decryptStr);
        return cmdStrXOR;
    }

    private string XORCmd(string cmdStr) {
        return this.XORMessage(cmdStr, this._encryptKey);
    }

    private string XORMessage(string message, string key) {
        StringBuilder builder = new StringBuilder();
        for (int pos = 0; pos < message.Length; pos++) {
            // The key repeats; with a 3-character key, message position 4 uses key[1].
            builder.Append((char)(message [pos] ^ key [pos % key.Length]));
        }
        return builder.ToString();
    }

    public string Base64Encode(string plainText) {
        var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        return System.Convert.ToBase64String(plainTextBytes);
    }

    public string Base64Decode(string base64EncodedData) {
        var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
        return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
    }

}
