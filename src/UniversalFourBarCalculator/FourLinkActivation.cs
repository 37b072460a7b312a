using System;
using System.Security.Cryptography;
using System.Text;

namespace UniversalFourBarCalculator
{
    public static class FourLinkActivation
    {
        /// <summary>
        /// The activation code that unlocks the computer whose local code (its network adapter's
        /// physical address) is given: a keyed hash of the whole code, so it cannot be worked back.
        /// </summary>
        public static string GetExpectedEncryptionValue(string localCode)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("<secret-placeholder>")))
            {
                return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(localCode)));
            }
        }
    }
}
