using System;
using System.Text;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts
    {
        /// <summary>
        /// Encodes a stored bank or narrative field; Decrypt reverses it. The plainest reversible
        /// form: the text's UTF-8 bytes in Base64.
        /// </summary>
        public string Encrypt(string tcText, bool tlEncrypt, Ldcommon.ldclasslibrary loLdcommon)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(tcText ?? ""));
        }

        public string Decrypt(string tcText, int tnMode, Ldcommon.ldclasslibrary loLdcommon)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(tcText ?? ""));
        }
    }
}
