/*
 * Hashes a string's UTF-8 bytes with MD5 and returns 32 uppercase hex characters without dashes.
 */
using System;
using System.Text;
using UnityEngine;

using ixlabex;

public class Utils
{
    
    /// <summary>
    /// One shared instance; MD5 objects are not thread-safe, so keep calls on one thread.
    /// </summary>
    public static System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

    public static string GetMd5(string source)
    {
        return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(source))).Replace("-", string.Empty).ToUpper();
    }
}
