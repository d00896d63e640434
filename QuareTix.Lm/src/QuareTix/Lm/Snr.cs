/*
 * Holds the fields of a serial number record together with regular expressions that validate its
 * parts.
 */
using System;
using System.Security.Cryptography;

namespace QuareTix.Lm
{
    class Snr
    {
        public string Add { get; set; }
        public int Algorithm { get; set; }
        public string Fill { get; set; }
        public long Harddisk { get; set; }
        public string Knr { get; set; }
        public string Lfdnr { get; set; }
        public string Modules { get; set; }
        public string Options { get; set; }
        public string Prog { get; set; }
        public string Quer { get; set; }
        public long Registrierung { get; set; }
        public int Time { get; set; }
        public string Version { get; set; }
        public int Vorg { get; set; }
        /// <summary>
        /// Each part pattern is anchored to the whole string and accepts only uppercase letters and
        /// digits; for example, RexProg matches three digits followed by one letter, such as
        /// "123A".
        /// </summary>
        public const string RexAdd = "^[\\dA-Z]{1,4}$";
        public const string RexKNr = "^\\d{5}$";
        public const string RexLauf = "^[\\d]{1,4}$";
        public const string RexModul = "^[A-Z\\d]{1,5}$";
        public const string RexOptionen = "^[A-Z\\d]{1,4}$";
        public const string RexProg = "^\\d{3}[A-Z]$";
        public const string RexQuer = "^[A-Z\\d]{1,5}$";
        public const string RexVersion = "^\\d{3}$";
        /// <summary>
        /// Splits a full number into nine hyphen-separated groups: 1-5 digits, then four word
        /// characters, then 3-4 digits, then six non-empty word groups.
        /// </summary>
        public const string RexSNr = "^(\\d{1,5})-(\\w{4})-(\\d{3,4})-(\\w+?)-(\\w+?)-(\\w+?)-(\\w+?)-(\\w+?)-(\\w+?)$";
    }
}
