/*
 * Checks one string value against rules that can be chained, since each rule returns the same
 * validator. A failed rule calls the base class's MarkFailed with a message built from a string
 * table entry, ProductName and a second table entry, and the rule itself returns normally. The
 * text is fixed at construction and every rule reads it through GetText. RequireProgramName chains
 * several rules into a key format check.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;
using Licensing.Validation2;

namespace StringValidation
{
    internal class StringValueValidator : ValidationStateBase
    {
        /// <summary>
        /// Set once by the constructor through SetText and read by every rule through GetText.
        /// </summary>
        private string text;
        public StringValueValidator(String text, String propertyName) : base(propertyName)
        {
            this.SetText(text);
        }
        public string GetText()
        {
            return this.text;
        }
        private void SetText(string newText)
        {
            this.text = newText;
        }
        public StringValueValidator RequireValidEmail()
        {
            try
            {
                new MailAddress(this.GetText());
                String[] parts = this.GetText().Split('@');
                if(!parts[1].Contains(StringResources.StringTable.Get(unchecked(-(-1706891088)) ^ 1706892828))==true)
                {
                    this.MarkFailed(String.Format(StringResources.StringTable.Get(2047831095 ^ 2047829501), this.ProductName(),StringResources.StringTable.Get(42513927 ^ 42515683)));
                }
                String[] labels = parts[1].Split('.');
                if(labels[Math.Max(1, labels.Length - 1)].Length<2)
                {
                    this.MarkFailed(String.Format(StringResources.StringTable.Get(-1605617498 ^ -1605619348), this.ProductName(), StringResources.StringTable.Get(unchecked(2017739780 - 2147383675) ^ -129646483)));
                }
                return this;
            }
            catch(Exception)
            {
                this.MarkFailed(String.Format( StringResources.StringTable.Get(1617274462 ^ -1272319007 ^ -733193099), this.ProductName(), StringResources.StringTable.Get(unchecked(-627607363 + 1538915815) ^ 911309888) ));
                return this;
            }
            
        }
        /// <summary>
        /// Runs the pattern check, minimum length 38, the program-name check and maximum length 38
        /// in that order. Together the two length bounds require exactly 38 characters.
        /// </summary>
        public StringValueValidator RequireProgramName(string programName)
        {
            RequireMatch(StringResources.StringTable.Get(45584440 ^ 45587054)).RequireMinLength(38).RequireProgramInKey(programName).RequireMaxLength(38);
            return this;
        }
        /// <summary>
        /// Requires the second '-'-separated segment to contain programName, ignoring case. For
        /// example, "X-MyProgSuite-..." passes for "myprog". Text with no '-' throws on parts[1],
        /// which the empty catch absorbs, so this step records no failure.
        /// </summary>
        private StringValueValidator RequireProgramInKey(String programName)
        {
            String[] parts = this.GetText().Split('-');
            try
            {
                if (parts[1].ToLower().Contains(programName.ToLower()) == false)
                {
                    this.MarkFailed(String.Format(StringResources.StringTable.Get(-886456427 ^ -886458785), this.ProductName(), StringResources.StringTable.Get(unchecked(1044184145 - 578652925) ^ 465533534)));
                }
            }
            catch(Exception)
            {

            }
            return this;
        }
        /// <summary>
        /// A new Regex is built on every call. Match succeeds if the pattern is found anywhere in
        /// the text, unless the pattern itself is anchored.
        /// </summary>
        public StringValueValidator RequireMatch(string pattern)
        {
            Regex regex = new Regex(pattern);
            if (!regex.Match(this.GetText()).Success)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(unchecked(-(-436771759)) ^ 436769381), this.ProductName(), StringResources.StringTable.Get(-1606948661 ^ -1606949951)));
            }
            return this;
        }
        /// <summary>
        /// Only an exact length passes; both shorter and longer text fail.
        /// </summary>
        public StringValueValidator RequireLength(int length)
        {
            if (this.GetText().Length != length)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(-1605617498 ^ -1605619348), this.ProductName(), StringResources.StringTable.Get(258148731 ^ 258146889)));
            }
            return this;
        }
        /// <summary>
        /// Both null and "" fail.
        /// </summary>
        public StringValueValidator RequireNotEmpty()
        {
            if (string.IsNullOrEmpty(this.GetText()))
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(1618910683 ^ 1618908177), this.ProductName(), StringResources.StringTable.Get(1486199938 ^ 1486198750)));
            }
            return this;
        }
        /// <summary>
        /// The == operator on strings is ordinal and case-sensitive, so "Key" and "key" count as
        /// different.
        /// </summary>
        public StringValueValidator RequireNotEqualTo(string other)
        {
            if (this.GetText() == other)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(-396365166 ^ -396362920), this.ProductName(), StringResources.StringTable.Get(-1564689386 ^ -1564690590)));
            }
            return this;
        }
        /// <summary>
        /// The bound is inclusive: text of exactly maximum characters passes.
        /// </summary>
        public StringValueValidator RequireMaxLength(int maximum)
        {
            if (this.GetText().Length > maximum)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(~1237355338 ^ -1237353089), this.ProductName(), StringResources.StringTable.Get(-1022389617 ^ -1022387961)));
            }
            return this;
        }
        /// <summary>
        /// The bound is inclusive: text of exactly minimum characters passes.
        /// </summary>
        public StringValueValidator RequireMinLength(int minimum)
        {
            if (this.GetText().Length < minimum)
            {
                this.MarkFailed(String.Format(StringResources.StringTable.Get(-1606948661 ^ -1606950655), this.ProductName(), StringResources.StringTable.Get(unchecked(-156791788 - -1300442031) ^ 1143651427)));
            }
            return this;
        }
    }
}
