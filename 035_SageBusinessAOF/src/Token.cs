using System.Collections.Generic;

namespace Sage.Business.AOF
{
#if false // built once: FormulaAgent.cs holds the public IToken, ITokenizer and ITokenGenerator
    /// <summary>
    /// This interface is implementable by anything that can tokenize text.
    /// An implementor would need to go implement some token generator(s) to implement the functionality.
    /// </summary>
    internal interface ITokenizer
    {
        void RegisterGenerator(ITokenGenerator generator);
        List<IToken> Tokenize(string text);
    }

    /// <summary>
    /// All tokens should implement this interface.  Deriving from the Token class is recommended,
    /// since it provides some protected helper methods.
    /// </summary>
    public interface IToken
    {
        string Name { get; }
        string Emit(IEnvironment env);
    }

    /// <summary>
    /// Token Generators are plugable into the ITokenizer to enumerate new tokens and plug them into a collection.
    /// Token generators will be consulted during tokenization to add new tokens as they tokenize the text.
    /// </summary>
    internal interface ITokenGenerator
    {
        List<IToken> GetNextTokens(ref string text);
        void Initialize(ITokenizer tokenizer);
    }

#endif
    /// <summary>
    /// Derive from Token and allow for the rValue overridability for the string output.
    /// </summary>
    public abstract class Token : IToken
    {
        #region IToken Members

        public abstract string Name { get; }
        public abstract string Emit(IEnvironment env);

        #endregion

        /// <summary>
        /// A token is an r-value unless the token that follows it is an assignment. The caller must
        /// set "nextToken" in the environment before calling Emit.
        /// </summary>
        protected bool RValue(IEnvironment env)
        {
            // Is this an R-Value?
            bool RValue = true;
            IToken nextToken = env.GetValue("nextToken") as IToken;
            if (nextToken != null && nextToken is AssignmentToken)
                RValue = false;
            return RValue;
        }
    }
}
