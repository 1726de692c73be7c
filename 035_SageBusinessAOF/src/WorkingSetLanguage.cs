/*
 * Turns rule text into IToken objects. Tokenizer holds the registered generators and, while text
 * remains, offers the remaining text to each one in registration order. Each generator removes
 * what it recognises through its ref parameter and returns its tokens; a pass in which no
 * generator returns a token throws. WorkingSetAndActionTokenGenerator recognises the wsS, wsT,
 * wsD, entity, ct. and On forms with anchored regular expressions. It calls back into its parent
 * tokenizer for query and parameter text, so the registered generators also handle the names and
 * operators inside them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Sage.Business.AOF
{
    class Tokenizer : ITokenizer
    {
        #region Private Members
        List<ITokenGenerator> _tokenGenerators = new List<ITokenGenerator>();
        #endregion

        #region ITokenizer Members

        /// <summary>
        /// Initialize runs before the generator joins the list, so a generator can keep the
        /// tokenizer for recursive calls.
        /// </summary>
        public void RegisterGenerator(ITokenGenerator generator)
        {
            generator.Initialize(this);
            _tokenGenerators.Add(generator);
        }

        /// <summary>
        /// Empty text returns an empty list, which the token creators store when no query or
        /// parameters were written.
        /// </summary>
        public List<IToken> Tokenize(string text)
        {
            List<IToken> output = new List<IToken>();

            string remainingText = text;
            // Every generator takes a turn on the same remainingText in one pass, so text one
            // generator consumes is not seen by the next.
            while (remainingText.Length > 0)
            {
                bool bSucceeded = false;
                foreach (ITokenGenerator generator in _tokenGenerators)
                {
                    List<IToken> tokens = generator.GetNextTokens(ref remainingText);
                    if (tokens.Count > 0)
                    {
                        bSucceeded = true;
                        output.AddRange(tokens);
                    }
                }
                if (!bSucceeded)
                    throw new ArgumentException(string.Format("Illegal syntax at {0}", remainingText));
                bSucceeded = false;
            }

            return output;
        }

        #endregion
    }

    internal class WorkingSetAndActionTokenGenerator : ITokenGenerator
    {
        /// <summary>
        /// Set by Initialize and used by the Create methods, so the generator must be registered
        /// before GetNextTokens runs.
        /// </summary>
        ITokenizer _parentTokenizer;

        #region ITokenGenerator Members

        public void Initialize(ITokenizer tokenizer)
        {
            _parentTokenizer = tokenizer;
        }

		#region Patterns
		const string expressionGroup = "expression";
		const string typeGroup = "type";
		/// <summary>
		/// Matches "On &lt;expression&gt; &lt;kind&gt;," and captures the expression and the change
		/// kind. Only the changed forms allow '|' in the expression, so several columns can be
		/// watched only for changed. For deleted on the entity, only the bare word entity is
		/// accepted.
		/// </summary>
		string actionOnWorkingSetExpressionPattern =
@"(?i)\AOn[ ]+(?'" + expressionGroup + @"'ws[\|\s\w\(\)\.]+)[ ]+(?'" + typeGroup + @"'changed)[ ]*,|" +
@"(?i)\AOn[ ]+(?'" + expressionGroup + @"'ws[\s\w\(\)\.]+)[ ]+(?'" + typeGroup + @"'changing)[ ]*,|" +
@"(?i)\AOn[ ]+(?'" + expressionGroup + @"'ws[\s\w\(\)\.]+)[ ]+(?'" + typeGroup + @"'deleted)[ ]*,|" +

@"(?i)\AOn[ ]+(?'" + expressionGroup + @"'entity.[\|\s\w]+)[ ]+(?'" + typeGroup + @"'changed)[ ]*,|" +
@"(?i)\AOn[ ]+(?'" + expressionGroup + @"'entity.[\s\w]+)[ ]+(?'" + typeGroup + @"'changing)[ ]*,|" +
@"(?i)\AOn[ ]+(?'" + expressionGroup + @"'entity)[ ]+(?'" + typeGroup + @"'deleted)[ ]*,";


        /// <summary>
        /// Alternatives run from the fullest form to the shortest: query plus column, query alone,
        /// column, table, data set alone. The regex tries alternatives in order, so a fuller form
        /// wins when it matches. Only the plain column form accepts '|'.
        /// </summary>
        string dataSetTokenPattern2 =
    @"(?i)\AwsD\((?'datasetName'[\s\w]+)\)\.(?'tablename'[\s\w]+)\[(?'query'[\'\w\.\s\=\!\>\<]+)\]\.(?'columnname'[\w]+)|" +
    @"(?i)\AwsD\((?'datasetName'[\s\w]+)\)\.(?'tablename'[\s\w]+)\[(?'query'[\'\w\s\=\.\!\>\<]+)\]|" +
    @"\AwsD\((?'datasetName'[\s\w]+)\)\.(?'tablename'[\s\w]+)\.(?'columnname'[\w\|]+)|" +
    @"\AwsD\((?'datasetName'[\s\w]+)\)\.(?'tablename'[\s\w]+)|" +
    @"\AwsD\((?'datasetName'[\s\w]+)\)";

        /// <summary>
        /// Same ordering for entity: query plus column, query alone, a column list with '|', then
        /// the bare word.
        /// </summary>
        string entityTokenPattern =
@"(?i)\Aentity\[(?'query'[\'\.\w\s\=\!\>\<]+)\]\.(?'columnname'[\w]+)|" +
@"(?i)\Aentity\[(?'query'[\'\w\s\=\.\!\>\<]+)\]|" +
@"(?i)\Aentity\.(?'columnname'[\w\|]+)|" +
@"(?i)\Aentity";

        string tableTokenPattern =
    @"(?i)\AwsT\((?'tablename'[\s\w]+)\)\[(?'query'[\'\.\w\s\=\!\>\<]+)\]\.(?'columnname'[\w]+)|" +
    @"(?i)\AwsT\((?'tablename'[\s\w]+)\)\[(?'query'[\'\w\s\=\.\!\>\<]+)\]|" +
    @"(?i)\AwsT\((?'tablename'[\s\w]+)\)\.(?'columnname'[\w\|]+)|" +
    @"(?i)\AwsT\((?'tablename'[\s\w]+)\)";

        /// <summary>
        /// Captures service name, method name, and the text between "({" and the first following
        /// "})".
        /// </summary>
        string serviceTokenPattern =
@"(?i)\AwsS\((?'servicename'[\s\w]+)\)\.(?'methodname'[\w]+)[ ]*\([ ]*\{(?'parameters'.*?)\}\)";

        string currentTableReferenceTokenPattern = @"(?i)\Act.(?'columnName'[\w]+)";
		#endregion

        /// <summary>
        /// Loops until the trimmed text starts with none of the known prefixes, so consecutive data
        /// tokens are taken in one call. An empty list tells the tokenizer that another generator
        /// must handle the text. The prefix tests are case-sensitive even though the patterns use
        /// (?i).
        /// </summary>
        public List<IToken> GetNextTokens(ref string text)
        {
            List<IToken> output = new List<IToken>();

            bool tokensPresent = true;
            while (tokensPresent)
            {
                text = text.Trim();

                if (text.StartsWith("wsS("))
                    output.Add(CreateServiceToken(ref text));
                else if (text.StartsWith("wsT("))
                    output.Add(CreateTableToken(ref text));
                else if (text.StartsWith("wsD("))
                    output.Add(CreateDataSetToken(ref text));
                else if (text.StartsWith("entity"))
                    output.Add(CreateEntityToken(ref text));
                else if (text.StartsWith("ct."))
                    output.Add(CreateCurrentTableReferenceToken(ref text));
                else if (text.StartsWith("On "))
                    output.Add(CreateActionToken(ref text));

                else
                    tokensPresent = false;
            }

            return output;
        }
        #endregion

        #region Token Generators
        /// <summary>
        /// Groups that did not take part yield empty strings. For example, wsD(Orders).Header.Total
        /// gives dataSetName "Orders", tableName "Header", columnName "Total" and an empty query,
        /// so queryTokens becomes an empty list.
        /// </summary>
        IToken CreateDataSetToken(ref String text)
        {
            Regex regEx = new Regex(dataSetTokenPattern2);

            Match regexMatch = regEx.Match(text);

            if (!regexMatch.Success)
                throw new ArgumentException("Illegal expression: {0}", text);

            DataSetToken dataSetToken = new DataSetToken();
            dataSetToken.dataSetName = regexMatch.Groups["datasetName"].Value.Trim();
            dataSetToken.tableName = regexMatch.Groups["tablename"].Value.Trim();
            dataSetToken.columnName = regexMatch.Groups["columnname"].Value.Trim();
            string queryText = regexMatch.Groups["query"].Value.Trim();
            dataSetToken.queryTokens = _parentTokenizer.Tokenize(queryText);

            text = text.Remove(0, regexMatch.Value.Length);

            return dataSetToken;
        }

        IToken CreateEntityToken(ref String text)
        {
            Regex regEx = new Regex(entityTokenPattern);

            Match regexMatch = regEx.Match(text);

            if (!regexMatch.Success)
                throw new ArgumentException("Illegal expression: {0}", text);

            EntityToken entityToken = new EntityToken();
            entityToken.columnName = regexMatch.Groups["columnname"].Value.Trim();
            string queryText = regexMatch.Groups["query"].Value.Trim();
            entityToken.queryTokens = _parentTokenizer.Tokenize(queryText);

            // Removing the matched prefix lets GetNextTokens continue with the text after it.
            text = text.Remove(0, regexMatch.Value.Length);

            return entityToken;
        }

        IToken CreateTableToken(ref String text)
        {
            Regex regEx = new Regex(tableTokenPattern);

            Match regexMatch = regEx.Match(text);

            if (!regexMatch.Success)
                throw new ArgumentException("Illegal expression: {0}", text);

            TableToken tableToken = new TableToken();
            tableToken.tableName = regexMatch.Groups["tablename"].Value.Trim();
            tableToken.columnName = regexMatch.Groups["columnname"].Value.Trim();
            string queryText = regexMatch.Groups["query"].Value.Trim();
            tableToken.queryTokens = _parentTokenizer.Tokenize(queryText);

            text = text.Remove(0, regexMatch.Value.Length);

            return tableToken;
        }

        IToken CreateServiceToken(ref String text)
        {
            Regex regEx = new Regex(serviceTokenPattern);

            Match regexMatch = regEx.Match(text);

            if (!regexMatch.Success)
                throw new ArgumentException("Illegal expression: {0}", text);
            ServiceToken serviceToken = new ServiceToken();
            serviceToken.serviceName = regexMatch.Groups["servicename"].Value.Trim();
            serviceToken.methodName = regexMatch.Groups["methodname"].Value.Trim();
            string paramText = regexMatch.Groups["parameters"].Value.Trim();
            // The parameters group stops at the first "})" in the text, so a second call on the
            // same line stays in the remaining text.
            serviceToken.Parameters = _parentTokenizer.Tokenize(paramText);

            text = text.Remove(0, regexMatch.Value.Length);

            return serviceToken;
        }

        IToken CreateCurrentTableReferenceToken(ref String text)
        {
            Regex regEx = new Regex(currentTableReferenceTokenPattern);

            Match regexMatch = regEx.Match(text);

            if (!regexMatch.Success)
                throw new ArgumentException("Illegal expression: {0}", text);

            CurrentTableReferenceToken crt = new CurrentTableReferenceToken();
            // No Trim is needed, since the group holds only word characters.
            crt.columnName = regexMatch.Groups["columnName"].Value;
            text = text.Remove(0, regexMatch.Value.Length);

            return crt;
        }


        /// <summary>
        /// For "On entity.Status changed, ..." the pattern captures expression "entity.Status" and
        /// type "changed". The type is lowercased because the enum names are lowercase and the
        /// pattern is case-insensitive. Only the header up to the comma is removed; the text after
        /// it stays for the following tokens.
        /// </summary>
        IToken CreateActionToken(ref string text)
        {
            Regex regEx = new Regex(actionOnWorkingSetExpressionPattern);

            Match regexMatch = regEx.Match(text);

            if (!regexMatch.Success)
                throw new ArgumentException("Illegal expression: {0}", text);

            ActionToken action = new ActionToken();
            action.TypeOfChange = (ActionToken.ChangeType)Enum.Parse(typeof(ActionToken.ChangeType), regexMatch.Groups["type"].Value.Trim().ToLower());

            string expressionText = regexMatch.Groups["expression"].Value.Trim();
            // The expression goes to this generator's own GetNextTokens, not the parent tokenizer.
            // The first token becomes the data token, and the dataToken setter turns any
            // non-DataToken into null.
            List<IToken> dataTokens = GetNextTokens(ref expressionText);
            action.dataToken = dataTokens[0];

            text = text.Remove(0, regexMatch.Value.Length);

            return action;
        }

        #endregion
    }
}
