using System;
using System.Text;
using UnityEngine;

internal class Base64 {
    static byte[] encodeData;
    static string charSet;
    static Base64 () {
        charSet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
        encodeData = new byte[64];
        for (int i = 0; i < 64; i++) {
            byte b = (byte)Base64.charSet [i];
            Base64.encodeData [i] = b;
        }
    }

    public static string encode(string s) {
        return Base64.encode(Encoding.UTF8.GetBytes(s));
    }

    public static string encode(byte[] src) {
        return Base64.encode(src, 0, src.Length);
    }

    public static string encode(byte[] src, int start, int length) {
        byte[] dst = new byte[(length + 2) / 3 * 4 + length / 72];
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int num4 = 0;
        int num5 = 0;
        for (int i = length + start; i-- > start; ) {
            num = (int)src [start++];
            switch (++num3) {
                case 1:
                    dst [num2++] = Base64.encodeData [(int)((num >> 2 & 63))];
                    break;
                case 2:
                    dst [num2++] = Base64.encodeData [(int)((num4 << 4 & 48) | (num >> 4 & 15))];
                    break;
                case 3:
                    dst [num2++] = Base64.encodeData [(int)((num4 << 2 & 60) | (num >> 6 & 3))];
                    dst [num2++] = Base64.encodeData [(int)(num & 63)];
                    num3 = 0;
                    break;
            }
            num4 = num;
            if (++num5 >= 72) {
                dst [num2++] = 10;
                num5 = 0;
            }
        }
        switch (num3) {
            case 1:
                dst [num2++] = Base64.encodeData [(int)(num4 << 4 & 48)];
                dst [num2++] = 61;
                dst [num2++] = 61;
                break;
            case 2:
                dst [num2++] = Base64.encodeData [(int)(num4 << 2 & 60)];
                dst [num2++] = 61;
                break;
        }
        return Encoding.UTF8.GetString(dst);
    }

    public static byte[] decode(string s) {
        // encode breaks its output into lines; the breaks carry no data.
        s = s.Replace("\n", string.Empty);
        int num = 0;
        if (s.EndsWith("=")) {
            num++;
        }
        if (s.EndsWith("==")) {
            num++;
        }
        int num2 = (s.Length + 3) / 4 * 3 - num;
        byte[] array = new byte[num2];
        int num3 = 0;
        try {
            for (int i = 0; i < s.Length; i++) {
                int num4 = Base64.charSet.IndexOf(s [i]);
                if (num4 == -1) {
                    break;
                }
                switch (i % 4) {
                    case 0:
                        array [num3] = (byte)(num4 << 2);
                        break;
                    case 1:
                        array [num3++] |= (byte)(num4 >> 4 & 3);
                        array [num3] = (byte)(num4 << 4);
                        break;
                    case 2:
                        array [num3++] |= (byte)(num4 >> 2 & 15);
                        array [num3] = (byte)(num4 << 6);
                        break;
                    case 3:
                        array [num3++] |= (byte)(num4 & 63);
                        break;
                }
            }
        } catch (Exception) {
        }
        return array;
    }
}
