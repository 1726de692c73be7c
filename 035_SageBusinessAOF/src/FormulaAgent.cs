using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;

using Microsoft.CSharp;

using Sage.AOF;
using Sage.Configuration;

namespace Sage.Business.AOF
{
	/// <summary>
	/// Does simple expression evaluation on column values and determines results.
	/// </summary>
	public class FormulaAgent : EntityRulesAgent
	{
		/// <summary>
		/// Connect event handlers to methods.
		/// </summary>
		protected override void OnActivate()
		{
			// A non-TaskSession working set is rejected before any code is generated or compiled.
			if (workingSet is TaskSession)
			{
				SetParameters(this);
			}
			else
			{
				throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.TaskSessionRequired, this.GetType().Name));
			}

			string className = "";
			CodeMemberMethod method;

			// Every command is appended as statements to the one generated method, so they run in
			// list order in a single call.
			CodeNamespace ns = GenerateCode(out method, out className);

			foreach (string command in _commands)
			{
				// Each command must begin with an action token; that token emits the code for the
				// whole command using the rest of the tokens as its clause.
				AddCode(method, Tokenize(command));
			}

			Assembly asm = Compile(ns);
			// The class name carries a new Guid, so each activation produces a distinct type and
			// names from separate activations never collide.
			object realInstance = asm.CreateInstance("Sage.Business.AOF." + className);
			WorkingSet ws = workingSet;
			MethodInfo info = realInstance.GetType().GetMethod("ApplyLogic");
			// ApplyLogic runs once here at activation; any event handlers the formulas need must
			// be wired up by the code it emits.
			info.Invoke(realInstance, new object[] { ws, dataTable });
		}

		/// <summary>
		/// Gets the CommandList that was defined in the metadata. This command list
		/// is the core logic for the agent.
		/// </summary>
		[Description(@"The language is simple:
action ::= On wsT(nameoftable).columnname changed|changing, formula
action ::= On wsD(nameofdataset).tablename.columnname changed|changing, formula
action ::= On wsD(nameofdataset).tablename changing|changed, formula
action ::= On wsT(nameoftable).columnname changing|changed, formula
action ::= On wsD(nameofdataset).tablename deleted, formula
action ::= On wsT(nameoftable) deleted, formula
action :: On entity.columnname changed|changing, formula
action ::= formula
formula ::= any logical statement with symbol enhancement
contextInFormula ::= ct. (this represents the table referenced in the On clause)
gettable ::= wsT(tablename) | wsD(dataset).tablename
getcolumn ::= wsT(tablename).columnname
getdataset ::= wsD(dataset)
sevicecall ::= wsS(servicename).servicemethod(parameters)
Examples: 
On entity.SourceColumn1|SourceColumn2 changed, ct.TargetColumn3=ct.SourceColumn1+SourceColumn2
On entity.SourceColumn1 changed, ct.TargetColumn=ct.SourceColumn1-4
Note that ct means current table - or in the context of the event handler.")]
		public Collection<string> CommandList
		{
			get { return _commands; }
			set
			{
				_commands = new Collection<string>(value);
			}
		}

		private System.Collections.ObjectModel.Collection<string> _commands = new System.Collections.ObjectModel.Collection<string>();

		#region private helpers
		private CodeNamespace GenerateCode(out CodeMemberMethod method, out string name)
		{
			CodeNamespace ns = new CodeNamespace("Sage.Business.AOF");
			ns.Imports.Add(new CodeNamespaceImport("System"));
			ns.Imports.Add(new CodeNamespaceImport("System.Data"));
			ns.Imports.Add(new CodeNamespaceImport("Sage.AOF"));
			ns.Imports.Add(new CodeNamespaceImport("System.Collections"));
			// Dashes are swapped for underscores because a Guid string is not a valid identifier
			// as is, for example BusinessLogic_1a2b_... instead of 1a2b-....
			name = String.Format("BusinessLogic_{0}", Guid.NewGuid().ToString().Replace('-', '_'));
			CodeTypeDeclaration mainClass = new CodeTypeDeclaration(name);
			mainClass.IsClass = true;
			mainClass.Attributes = MemberAttributes.Public;
			ns.Types.Add(mainClass);
			method = new CodeMemberMethod();
			method.Attributes = MemberAttributes.Public;
			method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(WorkingSet), "workingSet"));
			method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(DataTable), "dataTable"));
			method.Name = "ApplyLogic";

			mainClass.Members.Add(method);

			return ns;
		}

		private void AddCode(CodeMemberMethod method, List<IToken> tokens)
		{
			ActionToken first = tokens[0] as ActionToken;
			// An empty token list throws on the index above instead of reaching this message.
			if (first == null) throw new Exception("Illegal syntax");

			tokens.RemoveAt(0);

			FormulaEnvironment environment = new FormulaEnvironment();
			environment.SetValue("ActionClause", tokens);
			environment.SetValue("dataTable", dataTable);
			environment.SetValue("workingSet", workingSet);

			string code2 = first.Emit(environment);
			method.Statements.Add(new CodeSnippetStatement(code2));
		}

		private Assembly Compile(CodeNamespace ns)
		{
			CSharpCodeProvider provider = new CSharpCodeProvider();
			ICodeGenerator codeGen = provider.CreateGenerator();
			ICodeCompiler compiler = provider.CreateCompiler();
			StringWriter stringWriter = new StringWriter();
			CodeGeneratorOptions opts = new CodeGeneratorOptions();
			opts.BlankLinesBetweenMembers = false;
			opts.BracingStyle = "C";
			codeGen.GenerateCodeFromNamespace(ns, stringWriter, opts);
			string code = stringWriter.ToString();
			CompilerParameters param = new CompilerParameters();
			// GetTempFileName creates an empty file on disk, which is removed in the finally block
			// whether or not compilation succeeds.
			param.OutputAssembly = Path.GetTempFileName();
			param.GenerateInMemory = true;
			param.GenerateExecutable = false;
			// Generated code uses types from Sage.AOF, so that assembly is referenced from the
			// shared path alongside the framework assemblies.
			String sharedPath = PathRegistrar.ResolveUrl("tspath://Shared");
			param.ReferencedAssemblies.Add(Path.Combine(sharedPath, "Sage.AOF.dll"));
			param.ReferencedAssemblies.Add("System.dll");
			param.ReferencedAssemblies.Add("System.Xml.dll");
			param.ReferencedAssemblies.Add("System.Data.dll");
			CompilerResults results = compiler.CompileAssemblyFromSource(param, code);
			try
			{
				// All compiler errors are joined into one message, each as number, text and line
				// and column, so a bad formula reports every problem at once.
				if (results.Errors.HasErrors)
				{
					string errorMessage = "";
					foreach (CompilerError err in results.Errors)
					{
						errorMessage += string.Format("{0}: {1} ({2},{3})\n", err.ErrorNumber, err.ErrorText, err.Line, err.Column);
					}
					throw new FormatException(string.Format("Error compiling: {0}", errorMessage));
				}
			}
			finally
			{
				if (File.Exists(param.OutputAssembly))
				{
					File.Delete(param.OutputAssembly);
				}
			}
			return results.CompiledAssembly;
		}

		private List<IToken> Tokenize(string command)
		{
			Tokenizer tokenizer = new Tokenizer();
			tokenizer.RegisterGenerator(new WorkingSetAndActionTokenGenerator());
			tokenizer.RegisterGenerator(new CoreTokenGenerator());
			List<IToken> tokens = new List<IToken>();
			tokens.AddRange(tokenizer.Tokenize(command));
			return tokens;
		}

		#endregion
	}

	//used to house the generation environment
	internal class FormulaEnvironment : IEnvironment
	{
		private Hashtable _table = new Hashtable();

		public object GetValue(string name)
		{
			return _table[name];
		}

		public void SetValue(string name, object value)
		{
			// Setting an existing name replaces its value rather than throwing as Hashtable.Add
			// would.
			if (_table.Contains(name))
			{
				_table[name] = value;
			}
			else
			{
				_table.Add(name, value);
			}
		}
	}

	#region public interfaces

	/// <summary>
	/// Represents a variable portion of a command string, that can
	/// emit its result given a substitution engine.
	/// </summary>
	public interface IToken
	{
		/// <summary>
		/// Gets the name of the token.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Emits the value of the token based on the environment provided.
		/// </summary>
		string Emit(IEnvironment env);
	}

	/// <summary>
	/// A generator usable in the tokenizer context (hook)
	/// </summary>
	public interface ITokenGenerator
	{
		/// <summary>
		/// Gets ready to generate the next token.
		/// </summary>
		/// <param name="tokenizer">The tokenizer that contains context stuff.</param>
		void Initialize(ITokenizer tokenizer);
		/// <summary>
		/// Returns the next token - or null if there should be passing control to
		/// other token generators.
		/// </summary>
		/// <param name="text">The remainder of the text to be scanned.</param>
		/// <returns>A single-entry list of tokens.</returns>
		List<IToken> GetNextTokens(ref string text);
	}

	/// <summary>
	/// Implemented by a tokenizer for the token generator
	/// </summary>
	public interface ITokenizer
	{
		/// <summary>
		/// Tokenizes the passed string of text into a list of tokens.
		/// </summary>
		List<IToken> Tokenize(string text);
	}

	/// <summary>
	/// This interface is returned by the token emitter. It is used
	/// to set return values from tokens that return 'assignment' values.
	/// </summary>
	public interface IEnvironment
	{
		/// <summary>
		/// Gets the value of the environment variable specified by name.
		/// </summary>
		object GetValue(string name);

		/// <summary>
		/// Sets the value of the environment variable specified by name.
		/// </summary>
		void SetValue(string name, object value);
	}
	#endregion
}
