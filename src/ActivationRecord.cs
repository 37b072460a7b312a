/*
 * Stores an activation record as an encrypted file under the user's local application data folder.
 * SaveRecord serializes the record to XML, encrypts it through EncryptStream and writes the file.
 * LoadRecord reads the file, decrypts it through DecryptStream, trims trailing zero bytes and
 * deserializes the result into SavedActivation. Both cipher helpers derive the same key and IV
 * from a fixed password and salt, which is what lets a saved file be read back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace FourBarWPFFront
{
    /// <summary>
    /// Pair of strings written to the activation file; DataMember marks the properties
    /// DataContractSerializer includes.
    /// </summary>
    [DataContract]
    public class ActivationRecord
    {
        [DataMember]
        public string ActivationKey { get; set; }
        [DataMember]
        public string LocalActivationCode { get; set; }
    }

    public class ActivationStore
    {
        public ActivationRecord SavedActivation { get; set; }

        public ActivationStore()
        {
            this.SavedActivation = new ActivationRecord();
        }

        public void SaveRecord()
        {
            string strFolderLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            strFolderLocation = strFolderLocation + "\\cyrotor\\";

            //Serialize the activation record and write it encrypted
            var ser = new DataContractSerializer(typeof(ActivationRecord));
            var ms = new MemoryStream();
            ser.WriteObject(ms, this.SavedActivation);

            if (!Directory.Exists(strFolderLocation))
            {
                Directory.CreateDirectory(strFolderLocation);
            }

            ms.Position = 0;
            // FileMode.Create overwrites any existing file, so each save replaces the previous
            // record.
            var fs = new FileStream(strFolderLocation + "lnk.dat", FileMode.Create, FileAccess.Write);
            var csStream = EncryptStream(ms);

            byte[] byteBuffer = new byte[csStream.Length];
            csStream.Read(byteBuffer, 0, (int)csStream.Length);
            fs.Write(byteBuffer, 0, byteBuffer.Length);
            fs.Close();
            ms.Close();
            csStream.Close();
        }

        public void LoadRecord()
        {
            string strFolderLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            strFolderLocation = strFolderLocation + "\\cyrotor\\";

            var fs = new FileStream(strFolderLocation + "lnk.dat", FileMode.Open, FileAccess.Read);
            Stream csStream = DecryptStream(fs);
            DataContractSerializer ser = new DataContractSerializer(typeof(ActivationRecord));
            string strUTF8 = Encoding.UTF8.GetString(((MemoryStream)csStream).GetBuffer());
            // The decrypted plaintext is the XML followed by zero bytes from the fixed 4096-byte
            // buffer and zero padding; cutting after the last '>' removes them before parsing. For
            // example, 300 bytes of XML leave 3796 trailing zero characters that the XML reader
            // would reject.
            strUTF8 = strUTF8.Remove(strUTF8.LastIndexOf('>') + 1);
            csStream.Position = 0;

            byte[] buffer = Encoding.UTF8.GetBytes(strUTF8);
            MemoryStream testms = new MemoryStream(buffer);

            SavedActivation = (ActivationRecord)ser.ReadObject(testms);
            fs.Close();
            csStream.Close();
        }

        public static void DeleteActivationRecord()
        {
            string strFolderLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            // The existence check makes this a no-op when there is no saved record.
            strFolderLocation = strFolderLocation + "\\cyrotor\\lnk.dat";

            if (File.Exists(strFolderLocation))
            {
                File.Delete(strFolderLocation);
            }
        }

        /// <summary>
        /// Reads up to 4096 bytes of input into a fixed buffer and encrypts the whole buffer, so
        /// any unused tail is encrypted as zeros.
        /// </summary>
        private Stream EncryptStream(Stream toEncrypt)
        {
            toEncrypt.Position = 0;
            var ms = new MemoryStream();
            var myRijndael2 = new RijndaelManaged();

            myRijndael2.Padding = PaddingMode.Zeros;

            var pdb = new Rfc2898DeriveBytes("<password-placeholder>", System.Text.Encoding.ASCII.GetBytes("<salt-placeholder>"));
            // Key and IV come from consecutive GetBytes calls on one generator: first 32 bytes for
            // the default 256-bit key, then the next 16 for the 128-bit block. DecryptStream draws
            // them in the same order to get matching values.
            myRijndael2.Key = pdb.GetBytes(myRijndael2.KeySize / 8);
            myRijndael2.IV = pdb.GetBytes(myRijndael2.BlockSize / 8);
            byte[] writeBuffer = new byte[4096];
            var csEncrypt = new CryptoStream(ms, myRijndael2.CreateEncryptor(), CryptoStreamMode.Write);
            toEncrypt.Read(writeBuffer, 0, writeBuffer.Length);
            csEncrypt.Write(writeBuffer, 0, writeBuffer.Length);
            // Returns the backing MemoryStream rewound to the start, not the CryptoStream.
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Reverses EncryptStream: reads up to 4096 decrypted bytes and writes the full buffer into
        /// a MemoryStream, which LoadRecord casts and trims.
        /// </summary>
        private Stream DecryptStream(Stream toDecrypt)
        {
            toDecrypt.Position = 0;
            var ms = new MemoryStream();

            var myRijndael2 = new RijndaelManaged();
            myRijndael2.Padding = PaddingMode.Zeros;

            var pdb = new Rfc2898DeriveBytes("<password-placeholder>", System.Text.Encoding.ASCII.GetBytes("<salt-placeholder>"));
            myRijndael2.Key = pdb.GetBytes(myRijndael2.KeySize / 8);
            myRijndael2.IV = pdb.GetBytes(myRijndael2.BlockSize / 8);
            byte[] writeBuffer = new byte[4096];
            var csDecrypt = new CryptoStream(toDecrypt, myRijndael2.CreateDecryptor(), CryptoStreamMode.Read);
            csDecrypt.Read(writeBuffer, 0, writeBuffer.Length);
            ms.Write(writeBuffer, 0, writeBuffer.Length);
            ms.Position = 0;
            return ms;
        }


    }
}
