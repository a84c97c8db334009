/*
 * Extension helpers that slice bytes out of a read-only list and turn strings into UTF-8 bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SHA3
{
    internal static class Utils
    {
        public static byte[] SubArray(this IReadOnlyList<byte> byteArray, int position, int length)
        {
            var buffer = new byte[length];

            for (var i = 0; i < length; i++) {
                buffer[i] = byteArray[i + position];
            }

            return buffer;
        }
    
        public static byte[] ToByteArray(this string str)
        {
            // Removing every \r makes "a\r\nb" and "a\nb" encode to identical bytes.
            var str2 = str.Replace("\r", "");
            return Encoding.UTF8.GetBytes(str2);
        }
    }
}
