/*
 * Encrypts and decrypts strings with AES. The key and IV come from Rfc2898DeriveBytes, using a
 * password built around the local player's Steam id, so text only round-trips for an id giving the
 * same quotient. Output is Base64 of the encrypted UTF-16 bytes. Decryption returns an empty
 * string on malformed Base64 or a cryptographic failure. The General reference is found in
 * OnEnable, so both methods need the component to have been enabled first.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;

public class EncryptionManager : MonoBehaviour {
    General general;

    void OnEnable() {
        general = GameObject.Find("Manager").GetComponent<General>();
    }

    public string EncryptForSteamUser(string clearText) {
        // DecryptForSteamUser must build this password in exactly the same way, or decryption
        // fails.
        string password = "PASSWORD_PREFIX" + (general.TryGetLocalPlayerSteamId() / 3114).ToString() + "PASSWORD_SUFFIX";
        byte[] bytesToEncrypt = Encoding.Unicode.GetBytes(clearText);

        using (Aes encryptor = Aes.Create()) {
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            // Consecutive GetBytes calls continue one derived stream: the first 32 bytes form the
            // AES-256 key and the next 16 form the IV. The decrypt side must call them in the same
            // order.
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);

            using (MemoryStream ms = new MemoryStream()) {
                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write)) {
                    cs.Write(bytesToEncrypt, 0, bytesToEncrypt.Length);
                    // Closing the CryptoStream flushes the final padded block, so ms must not be
                    // read before this point.
                    cs.Close();
                }

                clearText = Convert.ToBase64String(ms.ToArray());
            }
        }

        return clearText;
    }

    public string DecryptForSteamUser(string cipherText) {
        string password = "PASSWORD_PREFIX" + (general.TryGetLocalPlayerSteamId() / 3114).ToString() + "PASSWORD_SUFFIX";
        // Base64 output never contains spaces, so any space is turned back into '+' before
        // decoding.
        cipherText = cipherText.Replace(" ", "+");

        byte[] bytesToBeDecrypted = null;

        try {
            bytesToBeDecrypted = Convert.FromBase64String(cipherText);
        } catch (System.FormatException e) {
            Debug.LogError("error: " + e.Message);
        }

        if (bytesToBeDecrypted != null ) {
            try {
                using (Aes encryptor = Aes.Create()) {
                    Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);

                    using (MemoryStream ms = new MemoryStream()) {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write)) {
                            cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                            cs.Close();
                        }
                        // Decoded as UTF-16 to match the Encoding.Unicode used when encrypting.
                        cipherText = Encoding.Unicode.GetString(ms.ToArray());
                    }
                }

                return cipherText;
            } catch (CryptographicException e) {
                Debug.LogError("Cryptography exception: " + e.Message);
            }
        }

        // Both failure paths end here, after the error has been logged.
        return "";
    }
}
