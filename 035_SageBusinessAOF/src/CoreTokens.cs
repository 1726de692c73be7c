using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Sage.Business.AOF
{
    /// <summary>
    /// Emits the matched text unchanged, as operators, identifiers and literals of the generated
    /// C#.
    /// </summary>
    internal class SimpleToken : IToken
    {
        public SimpleToken(string symbolValue)
        {
            _symbolValue = symbolValue;
        }

        #region IToken Members
        string _symbolValue = "";

        public string Name
        {
            get { return "SimpleToken"; }
        }

        public string Emit(IEnvironment env)
        {
            return _symbolValue;
        }

        #endregion
    }

    /// <summary>
    /// A separate type so that tokens before it can tell they are assigned to (see Token.RValue).
    /// </summary>
    internal class AssignmentToken : IToken
    {
        #region IToken Members

        public string Name
        {
            get { return "AssignmentToken"; }
        }

        public string Emit(IEnvironment env)
        {
            return "=";
        }

        #endregion
    }

    internal class CoreTokenGenerator : ITokenGenerator
    {
        #region ITokenGenerator Members

        public void Initialize(ITokenizer tokenizer)
        {
        }

        public List<IToken> GetNextTokens(ref string text)
        {
            List<IToken> output = new List<IToken>();

            text = text.Trim();

            // Only the first alternative is anchored, so a match is used only when it starts at the
            // front of the text, where it is removed from. "==" matches
            // whole and so stays a SimpleToken; only a single "=" counts as assignment.
            string variableOrIdentifierPattern = @"\A[\w]+|\!\=|[\=]{1,2}|\+|\-|\*|/|\||\&|\!|\?|\>|\<|\%|,|\.|\:|\;|\""|'|\(|\)|\[|\]";

            Regex regEx = new Regex(variableOrIdentifierPattern);

            Match regExMatch = regEx.Match(text);
            if (regExMatch.Success && regExMatch.Index == 0)
            {
                if (regExMatch.Value == "=")
                    output.Add(new AssignmentToken());
                else
                    output.Add(new SimpleToken(regExMatch.Value));
                text = text.Remove(0, regExMatch.Value.Length);
            }

            // An empty list tells the tokenizer that this generator found nothing.
            return output;
        }

        #endregion
    }
}
