/*
 * Converts between bytes and text in the standard 64-character Base64 alphabet without going
 * through System.Convert. encode packs each three input bytes into four characters, pads a short
 * last group with '=' and inserts a newline after every 72 input bytes. decode removes those
 * newlines and reverses the bit packing. Both use the static charSet, whose order gives each
 * character its 6-bit value; the static constructor copies it once into encodeData as ASCII bytes.
 */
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
        // Four characters for each started group of three bytes, plus one newline for each full 72
        // input bytes; e.g. 100 bytes need 34*4 + 1 = 137.
        byte[] dst = new byte[(length + 2) / 3 * 4 + length / 72];
        int current = 0;
        int outPos = 0;
        int groupPos = 0;
        int previous = 0;
        int lineLength = 0;
        // i counts down from start+length while start itself serves as the read index, so exactly
        // length bytes are read.
        for (int i = length + start; i-- > start; ) {
            current = src [start++];
            // groupPos gives this byte's place in its three-byte group; e.g. "Man" (77, 97, 110)
            // yields indexes 19, 22, 5 and 46, which spell "TWFu".
            switch (++groupPos) {
                case 1:
                    dst [outPos++] = Base64.encodeData [current >> 2 & 63];
                    break;
                case 2:
                    dst [outPos++] = Base64.encodeData [(previous << 4 & 48) | (current >> 4 & 15)];
                    break;
                case 3:
                    dst [outPos++] = Base64.encodeData [(previous << 2 & 60) | (current >> 6 & 3)];
                    dst [outPos++] = Base64.encodeData [current & 63];
                    groupPos = 0;
                    break;
            }
            // Cases 2 and 3 need the low bits of the byte before, kept here.
            previous = current;
            // Lines are counted in input bytes, so a newline (byte 10) follows every 72 bytes
            // read, which is every 96 output characters.
            if (++lineLength >= 72) {
                dst [outPos++] = 10;
                lineLength = 0;
            }
        }
        // One leftover byte gives two characters plus "==", and two leftover bytes give three
        // characters plus one '=' (byte 61).
        switch (groupPos) {
            case 1:
                dst [outPos++] = Base64.encodeData [previous << 4 & 48];
                dst [outPos++] = 61;
                dst [outPos++] = 61;
                break;
            case 2:
                dst [outPos++] = Base64.encodeData [previous << 2 & 60];
                dst [outPos++] = 61;
                break;
        }
        return Encoding.UTF8.GetString(dst);
    }

    public static byte[] decode(string s) {
        // encode breaks its output into lines; the breaks carry no data.
        s = s.Replace("\n", string.Empty);
        int padding = 0;
        if (s.EndsWith("=")) {
            padding++;
        }
        if (s.EndsWith("==")) {
            padding++;
        }
        // Three bytes for every four characters, less one for each trailing '='; e.g. "TWFu" gives
        // 3 and "TQ==" gives 1.
        int length = (s.Length + 3) / 4 * 3 - padding;
        byte[] dst = new byte[length];
        int outPos = 0;
        // Writing the partial bits after the last full byte can step past dst. For example, the
        // second character of "TQ==" writes dst[1] of a 1-byte array; the exception is swallowed
        // and the bytes already filled are returned.
        try {
            for (int i = 0; i < s.Length; i++) {
                int value = Base64.charSet.IndexOf(s [i]);
                // Decoding stops at the first character outside the alphabet, and that includes
                // the '=' padding.
                if (value == -1) {
                    break;
                }
                // Each character adds 6 bits. Case 0 fills the top of a byte, cases 1 and 2 finish
                // one byte and start the next, and case 3 finishes the third byte of the group.
                switch (i % 4) {
                    case 0:
                        dst [outPos] = (byte)(value << 2);
                        break;
                    case 1:
                        dst [outPos++] |= (byte)(value >> 4 & 3);
                        dst [outPos] = (byte)(value << 4);
                        break;
                    case 2:
                        dst [outPos++] |= (byte)(value >> 2 & 15);
                        dst [outPos] = (byte)(value << 6);
                        break;
                    case 3:
                        dst [outPos++] |= (byte)(value & 63);
                        break;
                }
            }
        } catch (Exception) {
        }
        return dst;
    }
}
