/*
 * Keeps per-user settings as XML files in isolated storage, and hooks a settings coordinator into
 * the working set's message boards so that a matching message fires its Save event. Other types in
 * the file lazily build one service factory per tier, create agents from resource strings or from
 * attributed factory methods, and sort DictionaryEntry lists by key with a stable merge sort. The
 * coordinator built with a WorkingSet registers each target name from its AgentTargets attribute
 * when it is constructed and removes those names again in Dispose. Between those two calls,
 * incoming messages are routed by reflection to a method whose name equals the message id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Sage.Activation;
using Sage.Configuration;
using Sage.Diagnostics;
using Sage.Messaging;

namespace Sage.AOF
{
	/// <summary>
	/// AddMessageTargets reads this list; every name in it must match a method on this class, or
	/// the WorkingSet constructor throws.
	/// </summary>
	[AgentTargets("RaiseSaveforSettingsCoordinator", WorkingSetScope.AppDomain)]
	public class SettingsCoordinator : IMessageTargetWithReturn, IDisposable
	{
		/// <summary>
		/// Message boards are reached through this working set both at registration and in Dispose.
		/// </summary>
		private WorkingSet _wSet;

		private bool _bTargetAdded;

		private EventHandler<SaveSettingsEventArgs> _saveHandler;

		/// <summary>
		/// Store, Load and DeleteStorageFile all put their files in a subdirectory with this name
		/// inside the isolated store.
		/// </summary>
		private string _bucketName = "General";

		/// <summary>
		/// Maps each WorkingSetScope to the target names registered under it, so Dispose removes
		/// each name from the board it was added to. Only the WorkingSet constructor adds keys;
		/// after the parameterless constructor the table stays empty and Dispose removes nothing.
		/// </summary>
		private System.Collections.Hashtable _ScopeToTargets = new System.Collections.Hashtable();

		public event EventHandler<SaveSettingsEventArgs> Save
		{
			// A synchronized accessor locks this instance, so concurrent subscribes and
			// unsubscribes cannot lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_saveHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_saveHandler -= value;
			}
		}

		public string BucketName
		{
			get
			{
				return _bucketName;
			}
			set
			{
				_bucketName = value;
				// An empty string falls back to "General", but null is stored as given.
				if (_bucketName != null && _bucketName.Length == 0)
				{
					_bucketName = "General";
				}
			}
		}

		public WorkingSet workingSet
		{
			get
			{
				return _wSet;
			}
			set
			{
				_wSet = value;
			}
		}

		public SettingsCoordinator()
		{
		}

		public SettingsCoordinator(WorkingSet wSet)
			: this()
		{
			_wSet = wSet;
			// All three keys must exist before registration, because AddMessageTargets casts
			// _ScopeToTargets[scope] and a missing key would give null.
			_ScopeToTargets.Add(WorkingSetScope.Local, new StringCollection());
			_ScopeToTargets.Add(WorkingSetScope.AppDomain, new StringCollection());
			_ScopeToTargets.Add(WorkingSetScope.Machine, new StringCollection());
			if (!_bTargetAdded)
			{
				AddMessageTargets();
				_bTargetAdded = true;
			}
		}

		public void SaveSettings()
		{
			// Copying to a local first means a handler removed on another thread between the check
			// and the call cannot leave a null delegate to invoke.
			EventHandler<SaveSettingsEventArgs> handler = _saveHandler;
			if (handler != null)
			{
				handler(this, new SaveSettingsEventArgs());
			}
		}

		public void Store(string name, object objectToStore, bool roaming)
		{
			// The scope is per user and per assembly, plus Roaming when asked. Load and
			// DeleteStorageFile compute the same scope, so a file is found again only with the
			// same roaming flag.
			IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | (roaming ? IsolatedStorageScope.Roaming : IsolatedStorageScope.None), (global::System.Type)null, (global::System.Type)null);
			isolatedStorageFile.CreateDirectory(_bucketName);
			// FileMode.Create truncates any existing file of that name.
			IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(global::System.IO.Path.Combine(_bucketName, name), FileMode.Create, isolatedStorageFile);
			// With a null object the file is still created or truncated, but left empty. A later
			// Load of it fails to deserialize and returns null.
			if (objectToStore != null)
			{
				XmlSerializer serializer = new XmlSerializer(objectToStore.GetType());
				serializer.Serialize(isolatedStorageFileStream, objectToStore);
			}
			isolatedStorageFileStream.Close();
			isolatedStorageFile.Close();
		}

		/// <summary>
		/// Any failure, from malformed XML to a type mismatch, returns null instead of throwing, so
		/// callers see a corrupt file and a wrong type alike as null.
		/// </summary>
		public object LoadFromStream(Stream stream, global::System.Type type)
		{
			XmlTextReader xmlTextReader = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer(type);
				xmlTextReader = new XmlTextReader(stream);
				// With no resolver, the reader does not fetch external DTDs or entities that the
				// stored XML refers to.
				xmlTextReader.XmlResolver = null;
				return serializer.Deserialize(xmlTextReader);
			}
			catch
			{
				return null;
			}
			finally
			{
				if (xmlTextReader != null)
				{
					xmlTextReader.Close();
				}
			}
		}

		/// <summary>
		/// A missing file makes FileMode.Open throw, which the catch turns into null, the same
		/// result as a failed deserialization. The finally block closes the stream before the
		/// store.
		/// </summary>
		public object Load(string name, global::System.Type type, bool roaming)
		{
			IsolatedStorageFile isolatedStorageFile = null;
			IsolatedStorageFileStream isolatedStorageFileStream = null;
			try
			{
				isolatedStorageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | (roaming ? IsolatedStorageScope.Roaming : IsolatedStorageScope.None), (global::System.Type)null, (global::System.Type)null);
				isolatedStorageFileStream = new IsolatedStorageFileStream(global::System.IO.Path.Combine(_bucketName, name), FileMode.Open, isolatedStorageFile);
				return LoadFromStream(isolatedStorageFileStream, type);
			}
			catch
			{
				return null;
			}
			finally
			{
				if (isolatedStorageFileStream != null)
				{
					isolatedStorageFileStream.Close();
				}
				if (isolatedStorageFile != null)
				{
					isolatedStorageFile.Close();
				}
			}
		}

		/// <summary>
		/// Every error is swallowed, so deleting a file or bucket that does not exist does nothing.
		/// </summary>
		public void DeleteStorageFile(string name, bool roaming)
		{
			IsolatedStorageFile isolatedStorageFile = null;
			try
			{
				isolatedStorageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | (roaming ? IsolatedStorageScope.Roaming : IsolatedStorageScope.None), (global::System.Type)null, (global::System.Type)null);
				isolatedStorageFile.DeleteFile(global::System.IO.Path.Combine(_bucketName, name));
			}
			catch
			{
			}
			finally
			{
				if (isolatedStorageFile != null)
				{
					isolatedStorageFile.Close();
				}
			}
		}

		/// <summary>
		/// Serializes into memory, then reparses the bytes and returns only the root element's
		/// OuterXml, so the result has no XML declaration. A null input gives null.
		/// </summary>
		public static string GenericSerialize(object objectToSerialize)
		{
			string result = null;
			if (objectToSerialize != null)
			{
				Stream stream = new MemoryStream();
				XmlSerializer serializer = new XmlSerializer(objectToSerialize.GetType());
				// Encoding.Default is the system's ANSI code page. It affects only the bytes in
				// memory, because the returned string is taken from the reparsed document.
				XmlTextWriter writer = new XmlTextWriter(stream, global::System.Text.Encoding.Default);
				serializer.Serialize(writer, objectToSerialize);
				stream.Seek(0L, SeekOrigin.Begin);
				XmlDocument document = new XmlDocument();
				document.Load(stream);
				result = document.DocumentElement.OuterXml;
				writer.Close();
			}
			return result;
		}

		/// <summary>
		/// Counterpart of GenericSerialize: the string is parsed as a whole document. Unlike
		/// LoadFromStream, parse and type errors propagate to the caller.
		/// </summary>
		public static object GenericDeserialize(string data, global::System.Type type)
		{
			XmlSerializer serializer = new XmlSerializer(type);
			XmlTextReader reader = new XmlTextReader(data, XmlNodeType.Document, (XmlParserContext)null);
			reader.XmlResolver = null;
			object result = serializer.Deserialize(reader);
			return result;
		}

		/// <summary>
		/// Walks the scope table filled at construction and unregisters each name from that scope's
		/// board.
		/// </summary>
		public void Dispose()
		{
			foreach (WorkingSetScope scope in _ScopeToTargets.Keys)
			{
				StringCollection targets = _ScopeToTargets[scope] as StringCollection;
				foreach (string item in targets)
				{
					workingSet.MessageBoard(scope).TargetCache.RemoveRunningTarget(item, this);
				}
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A handler that returns null or "" is answered with a SuccessResponse, so void handlers
		/// report success.
		/// </summary>
		public string ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
			string text = InvokeCommand(xmlTypeDescriptor, argument);
			if (text == null || text.Length == 0)
			{
				text = ((MessageResponse)new SuccessResponse()).Xml;
			}
			return text;
		}

		/// <summary>
		/// The message id names the method to call on the runtime type, public or not. The handler
		/// must take exactly two parameters, the first an IMessageTypeDescriptorReader. For
		/// example, id RaiseSaveforSettingsCoordinator resolves to the private void method below,
		/// result stays "", and ReceiveMessage then answers with success.
		/// </summary>
		private string InvokeCommand(string xmlTypeDescriptor, object argument)
		{
			IMessageTypeDescriptorReader messageTypeDescriptorReader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
			string messageId = messageTypeDescriptorReader.MessageId;
			string result = "";
			MethodInfo method = GetType().GetMethod(messageId, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length != 2)
				{
					// The parameter count is checked before the first parameter's type, so a
					// one-parameter method never reaches the type check.
					result = ((MessageResponse)new ErrorResponse(messageId, new ArgumentException(StringTable.GetString("MessagingParamCountMismatch"), "xmlTypeDescriptor"))).Xml;
				}
				else if (parameters.Length == 2 && parameters[0].ParameterType != typeof(IMessageTypeDescriptorReader))
				{
					result = ((MessageResponse)new ErrorResponse(messageId, new ArgumentException(StringTable.GetString("MessagingInvalidReaderParam"), "xmlTypeDescriptor"))).Xml;
				}
				else if (method.ReturnType == typeof(string))
				{
					// Only a string-returning handler can supply the response text itself.
					result = (string)method.Invoke(this, new object[2]
					{
						messageTypeDescriptorReader,
						argument
					});
				}
				else
				{
					// The return value of a handler with any other return type is dropped, and
					// result stays "".
					method.Invoke(this, new object[2]
					{
						messageTypeDescriptorReader,
						argument
					});
				}
			}
			else
			{
				// An id with no matching method produces an ErrorResponse rather than an
				// exception.
				result = ((MessageResponse)new ErrorResponse(messageId, new ArgumentException(StringTable.GetString("InvalidCommand"), "xmlTypeDescriptor"))).Xml;
			}
			return result;
		}

		/// <summary>
		/// Inherited AgentTargets attributes are read too. Each name is registered on a message
		/// board and recorded in _ScopeToTargets before the method check runs. So when the check
		/// throws, that name is already on the board and in the table.
		/// </summary>
		private void AddMessageTargets()
		{
			object[] customAttributes = GetType().GetCustomAttributes(typeof(AgentTargetsAttribute), true);
			if (customAttributes != null)
			{
				foreach (object obj in customAttributes)
				{
					AgentTargetsAttribute targetsAttribute = obj as AgentTargetsAttribute;
					foreach (string text in targetsAttribute.TargetList)
					{
						WorkingSetScope scope = targetsAttribute.Scope;
						// When the working set is a TaskSession, its own scope replaces the scope
						// given in the attribute. The name is then filed under that scope so
						// Dispose can find it.
						if ((object)workingSet is TaskSession)
						{
							scope = ((TaskSession)(object)workingSet).Scope;
						}
						workingSet.MessageBoard(scope).TargetCache.AddRunningTarget(text, this);
						((StringCollection)_ScopeToTargets[scope]).Add(text);
						if (GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
						{
							throw new InvalidOperationException(string.Format(global::System.Threading.Thread.CurrentThread.CurrentCulture, StringTable.GetString("UnableToFindMessageTargetFormat"), text));
						}
					}
				}
			}
		}

		/// <summary>
		/// Reached through InvokeCommand. It raises Save synchronously on the thread that delivered
		/// the message.
		/// </summary>
		private void RaiseSaveforSettingsCoordinator(IMessageTypeDescriptorReader reader, object argument)
		{
			SaveSettings();
		}
	}
	public class SaveSettingsEventArgs : EventArgs
	{
	}
	/// <summary>
	/// Keeps what is needed to create an IAgentFactory and creates it on the first GetFactory call.
	/// No lock guards this.
	/// </summary>
	internal class AgentFactoryCreator
	{
		private string _assembly;

		private string _type;

		private string _codebase;

		private IAgentFactory _factory;

		public AgentFactoryCreator(string assembly, string type, string codebase)
		{
			global::Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(assembly, "assembly", GetType().Name);
			global::Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(type, "type", GetType().Name);
			_assembly = assembly;
			_type = type;
			// A null codebase becomes empty, so GetFactory can choose the creation overload by
			// length alone.
			_codebase = ((codebase != null) ? codebase : string.Empty);
		}

		public IAgentFactory GetFactory()
		{
			// Only a successful creation is cached. A failure leaves _factory null, so the next
			// call tries again.
			if (_factory == null)
			{
				try
				{
					if (_codebase.Length > 0)
					{
						_factory = (IAgentFactory)TypeFactory.CreateDotNetComponent(_assembly, _type, _codebase);
					}
					else
					{
						_factory = (IAgentFactory)TypeFactory.CreateDotNetComponent(_assembly, _type);
					}
				}
				catch (global::System.Exception ex)
				{
					string message = null;
					// The logged text includes the codebase only when one was given. The bare
					// throw then rethrows the original exception with its stack trace intact.
					message = ((_codebase.Length <= 0) ? string.Format(global::System.Threading.Thread.CurrentThread.CurrentCulture, StringTable.GetString("ErrorCreatingAgentWithoutCodebaseFormat"), _assembly, _type, ex.Message) : string.Format(global::System.Threading.Thread.CurrentThread.CurrentCulture, StringTable.GetString("ErrorCreatingAgentWithCodebaseFormat"), _assembly, _type, _codebase, ex.Message));
					EventLogger.WriteMessage(GetType().Name, message, global::Sage.Diagnostics.MessageType.Error);
					throw;
				}
			}
			return _factory;
		}
	}

	public sealed class Services
	{
		private static ServiceFactory _presentationServices;

		private static ServiceFactory _domainServices;

		private static ServiceFactory _dataServices;

		private static string BaseServiceConfigurationPath
		{
			get
			{
				// For example, a UserConfigLocation of /cfg gives /cfg/AOFServices/Domain for
				// the domain factory.
				return string.Format(global::System.Threading.Thread.CurrentThread.CurrentCulture, "{0}/AOFServices", new object[1]
				{
					LibraryManager.UserConfigLocation
				});
			}
		}

		private static string PresentationConfigurationPath => ServiceConfigurationPath("Presentation");

		private static string DomainConfigurationPath => ServiceConfigurationPath("Domain");

		private static string DataConfigurationPath => ServiceConfigurationPath("Data");

		public static IServiceFactory PresentationServices
		{
			get
			{
				// Locking on the type means concurrent first readers create each factory only
				// once. Later reads return the assigned field.
				lock (typeof(Services))
				{
					if (_presentationServices == null)
					{
						InitializePresentationFactory();
					}
				}
				return _presentationServices;
			}
		}

		public static IServiceFactory DomainServices
		{
			get
			{
				lock (typeof(Services))
				{
					if (_domainServices == null)
					{
						InitializeDomainFactory();
					}
				}
				return _domainServices;
			}
		}

		public static IServiceFactory DataServices
		{
			get
			{
				lock (typeof(Services))
				{
					if (_dataServices == null)
					{
						InitializeDataFactory();
					}
				}
				return _dataServices;
			}
		}

		private Services()
		{
		}

		/// <summary>
		/// For example, serviceType "Data" gives the base path followed by "/Data".
		/// </summary>
		private static string ServiceConfigurationPath(string serviceType)
		{
			return string.Format(global::System.Threading.Thread.CurrentThread.CurrentCulture, "{0}/{1}", new object[2]
			{
				BaseServiceConfigurationPath,
				serviceType
			});
		}

		private static void InitializePresentationFactory()
		{
			_presentationServices = new ServiceFactory(PresentationConfigurationPath);
		}

		private static void InitializeDomainFactory()
		{
			_domainServices = new ServiceFactory(DomainConfigurationPath);
		}

		private static void InitializeDataFactory()
		{
			_dataServices = new ServiceFactory(DataConfigurationPath);
		}
	}
	/// <summary>
	/// Describes one service in one of two forms: a component (assembly, type, optional codebase)
	/// or a uri and channel. CreateService acts only on the first form and returns null for an
	/// instance built from a uri.
	/// </summary>
	public class ServiceInfoSet
	{
		private readonly string _name;

		private readonly string _assembly;

		private readonly string _type;

		private readonly string _codeBase;

		private readonly string _uri;

		private readonly string _channel;

		public string Name => _name;

		public ServiceInfoSet(string name, string assembly, string type, string codeBase)
		{
			_name = name;
			_assembly = assembly;
			_type = type;
			_codeBase = codeBase;
		}

		public ServiceInfoSet(string name, string uri, string channel)
		{
			_name = name;
			_uri = uri;
			_channel = channel;
		}

		public IService CreateService()
		{
			IService result = null;
			if (_assembly != null)
			{
				// The choice here is by null, not by length, so an empty codebase string is still
				// passed to the three-argument overload.
				result = ((_codeBase != null) ? ((IService)TypeFactory.CreateDotNetComponent(_assembly, _type, _codeBase)) : ((IService)TypeFactory.CreateDotNetComponent(_assembly, _type)));
			}
			return result;
		}
	}
	/// <summary>
	/// Each agent is stored as serialized text in a resource set. The ResourceManager is created on
	/// first use from the base name and assembly, and dropped whenever either of them changes.
	/// </summary>
	public class ResourceAgentFactory : IAgentFactory, IDisposable
	{
		private global::System.Reflection.Assembly _assembly;

		private ResourceManager _resourceManager;

		private string _baseName = "AgentLibrary.Res";

		public string ResourceBaseId
		{
			get
			{
				return _baseName;
			}
			set
			{
				// Freeing the manager makes the next Resources access build a new one with the new
				// base name.
				if (_baseName != value)
				{
					FreeResourceManager();
					_baseName = value;
				}
			}
		}

		public global::System.Reflection.Assembly ResourceAssembly
		{
			get
			{
				// GetCallingAssembly here reports the assembly of whichever method called this
				// getter.
				if (_assembly == null)
				{
					_assembly = global::System.Reflection.Assembly.GetCallingAssembly();
				}
				return _assembly;
			}
			set
			{
				// The manager is freed only when an assembly was already set and the new value is
				// null or has a different FullName. Setting the first assembly keeps any manager.
				if (_assembly != null && (value == null || _assembly.FullName != value.FullName))
				{
					FreeResourceManager();
				}
				_assembly = value;
			}
		}

		private ResourceManager Resources
		{
			get
			{
				if (_resourceManager == null)
				{
					_resourceManager = new ResourceManager(ResourceBaseId, ResourceAssembly);
				}
				return _resourceManager;
			}
		}

		/// <summary>
		/// NoInlining stops the JIT from inlining this constructor, so GetCallingAssembly reports
		/// the code that calls the constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ResourceAgentFactory()
		{
			_assembly = global::System.Reflection.Assembly.GetCallingAssembly();
		}

		public ResourceAgentFactory(string resourceBaseId, global::System.Reflection.Assembly assembly)
		{
			ResourceBaseId = resourceBaseId;
			ResourceAssembly = assembly;
		}

		public IAgent GetAgent(string agentId)
		{
			IAgent result = null;
			// The resource string stored under agentId is the serialized agent, which
			// AgentSerializer turns back into an agent.
			string text = Resources.GetString(agentId);
			result = AgentSerializer.Deserialize(text);
			return result;
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only managed state is released, and only on the disposing path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				FreeResourceManager();
			}
		}

		private void FreeResourceManager()
		{
			if (_resourceManager != null)
			{
				// Clearing the field after releasing means any later use builds a fresh manager
				// instead of reusing a released one.
				_resourceManager.ReleaseAllResources();
				_resourceManager = null;
			}
		}
	}
	public sealed class ActivatingAgentEventArgs : EventArgs
	{
		private bool _cancelActivate;

		private readonly WorkingSet _workingSet;

		public bool CancelActivate
		{
			get
			{
				return _cancelActivate;
			}
			set
			{
				_cancelActivate = value;
			}
		}

		public WorkingSet WorkingSet => _workingSet;

		public ActivatingAgentEventArgs(WorkingSet workingSet)
		{
			// A null working set is rejected at construction.
			global::Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(workingSet, "workingSet", "BeforeActivateAgentEventArgs");
			_workingSet = workingSet;
		}
	}
	[global::System.AttributeUsage(global::System.AttributeTargets.Assembly)]
	public sealed class AgentLibraryAttribute : global::System.Attribute
	{
	}
	/// <summary>
	/// Maps each id to a sort value taken from a DataTable, so comparing two ids compares their
	/// sort values. With rows (1,"B") and (2,"A"), Compare(1,2) compares "B" with "A" and is
	/// positive, so id 2 sorts first. A duplicate id keeps its last row, and an id not in the table
	/// throws KeyNotFoundException.
	/// </summary>
	public class LookupComparer<T, Y> : IComparer, IComparer<T> where Y : IComparable
	{
		private Dictionary<T, Y> lookupHash = new Dictionary<T, Y>();

		public LookupComparer(DataTable lookupTable, string idColumn, string sortValueColumn)
		{
			global::Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(lookupTable, "lookupTable", "LookupComparer");
			global::Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(idColumn, "idColumn", "LookupComparer");
			global::Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(sortValueColumn, "sortValueColumn", "LookupComparer");
			foreach (DataRow row in lookupTable.Rows)
			{
				T key = (T)Convert.ChangeType(row[idColumn], typeof(T));
				Y value = (Y)Convert.ChangeType(row[sortValueColumn], typeof(Y));
				lookupHash[key] = value;
			}
		}

		public int Compare(T x, T y)
		{
			Y val = lookupHash[x];
			Y val2 = lookupHash[y];
			return val.CompareTo((object)val2);
		}

		public int Compare(object x, object y)
		{
			// Converting to T first lets a key of another numeric type, such as a boxed long,
			// match int keys. This is the overload MergeSort calls through IComparer.
			Y val = lookupHash[(T)Convert.ChangeType(x, typeof(T))];
			Y val2 = lookupHash[(T)Convert.ChangeType(y, typeof(T))];
			return val.CompareTo((object)val2);
		}
	}
	/// <summary>
	/// Top-down merge sort of an ArrayList of DictionaryEntry by Key, done in place. State is kept
	/// in fields, so one instance cannot run two sorts at once.
	/// </summary>
	public class MergeSort
	{
		private ArrayList _list = new ArrayList();

		private IComparer _comparisonMethod;

		private bool _reverse;

		/// <summary>
		/// Returns the same list it was given, now reordered. An empty list gives Sort(0,-1), which
		/// does nothing. Any element that is not a DictionaryEntry makes the cast in Merge throw.
		/// </summary>
		public ArrayList DoSort(ArrayList list, bool reverse, IComparer comparisonMethod)
		{
			_reverse = reverse;
			_comparisonMethod = comparisonMethod;
			_list = list;
			Sort(0, list.Count - 1);
			return _list;
		}

		private void Sort(int start, int end)
		{
			if (start < end)
			{
				// For example, start 0 and end 4 give a midpoint of 2, which splits the range into
				// [0..2] and [3..4].
				int num = (start + end) / 2;
				Sort(start, num);
				Sort(num + 1, end);
				Merge(start, num + 1, end);
			}
		}

		private void Merge(int start, int middle, int end)
		{
			int num = start;
			int num2 = middle;
			int num3 = 0;
			object[] array = new object[end - start + 1];
			// The right element is taken only when the left one compares strictly greater, so
			// equal keys keep their input order.
			while (num != middle && num2 != end + 1)
			{
				if (Compare((System.Collections.DictionaryEntry)_list[num], (System.Collections.DictionaryEntry)_list[num2]) > 0)
				{
					array[num3++] = _list[num2++];
				}
				else
				{
					array[num3++] = _list[num++];
				}
			}
			// Once the loop ends, exactly one half is exhausted, and the rest of the other half is
			// copied in order.
			if (num == middle)
			{
				while (num2 != end + 1)
				{
					array[num3++] = _list[num2++];
				}
			}
			else if (num2 == end + 1)
			{
				while (num != middle)
				{
					array[num3++] = _list[num++];
				}
			}
			// The temporary buffer is indexed from 0, so slot i-start is written back to position
			// i.
			for (int i = start; i <= end; i++)
			{
				_list[i] = array[i - start];
			}
		}

		/// <summary>
		/// In reverse mode the keys are swapped. Null, DBNull and empty-string keys sort after all
		/// others in both modes. When both keys are blank, the non-reversed path returns -1 and
		/// keeps the left entry first. The reversed path returns 1, so Merge takes the right entry
		/// first.
		/// </summary>
		private int Compare(System.Collections.DictionaryEntry firstEntry, System.Collections.DictionaryEntry secondEntry)
		{
			object key = firstEntry.Key;
			object key2 = secondEntry.Key;
			if (_reverse)
			{
				key = secondEntry.Key;
				key2 = firstEntry.Key;
			}
			if (key2 == null || key2 is System.DBNull || (key2 is string && ((string)key2).Length == 0))
			{
				if (!_reverse)
				{
					return -1;
				}
				return 1;
			}
			if (key == null || key is System.DBNull || (key is string && ((string)key).Length == 0))
			{
				if (!_reverse)
				{
					return 1;
				}
				return -1;
			}
			if (_comparisonMethod == null)
			{
				// With no comparer, the key must implement IComparable, or the cast throws
				// InvalidCastException.
				return ((global::System.IComparable)key).CompareTo(key2);
			}
			return _comparisonMethod.Compare(key, key2);
		}
	}
	/// <summary>
	/// Agents come from types in the constructing caller's assembly that carry
	/// AgentFactoryAttribute. The first public method found whose AgentIdAttribute equals the id is
	/// used, on a new instance of its type. When no method matches, the result is null.
	/// </summary>
	public class ReflectionAgentFactory : IAgentFactory
	{
		private global::System.Reflection.Assembly _factoryAssembly;

		public ReflectionAgentFactory()
		{
			_factoryAssembly = global::System.Reflection.Assembly.GetCallingAssembly();
		}

		public IAgent GetAgent(string agentId)
		{
			IAgent result = null;
			global::System.Type[] types = _factoryAssembly.GetTypes();
			foreach (global::System.Type type in types)
			{
				if (TypeIsAgentFactory(type))
				{
					MethodInfo methodInfoForAgentId = GetMethodInfoForAgentId(type, agentId);
					if (methodInfoForAgentId != null)
					{
						result = GetAgent(type, methodInfoForAgentId);
						break;
					}
				}
			}
			return result;
		}

		private IAgent GetAgent(global::System.Type agentFactoryType, MethodInfo agentFactoryMethod)
		{
			IAgent result = null;
			object obj = _factoryAssembly.CreateInstance(agentFactoryType.FullName);
			if (obj != null)
			{
				// The method is called with no arguments, so it must take none.
				result = (IAgent)agentFactoryMethod.Invoke(obj, (object[])null);
			}
			return result;
		}

		private MethodInfo GetMethodInfoForAgentId(global::System.Type agentFactoryType, string agentId)
		{
			MethodInfo result = null;
			MethodInfo[] methods = agentFactoryType.GetMethods();
			foreach (MethodInfo methodInfo in methods)
			{
				if (MethodHasAgentId(methodInfo, agentId))
				{
					result = methodInfo;
					break;
				}
			}
			return result;
		}

		private static bool MethodHasAgentId(MethodInfo info, string agentId)
		{
			bool result = false;
			object[] customAttributes = info.GetCustomAttributes(inherit: true);
			foreach (object obj in customAttributes)
			{
				AgentIdAttribute agentIdAttribute = obj as AgentIdAttribute;
				// The id must match exactly, with case-sensitive string equality.
				if (agentIdAttribute != null && agentId == agentIdAttribute.AgentId)
				{
					result = true;
					break;
				}
			}
			return result;
		}

		private static bool TypeIsAgentFactory(global::System.Type t)
		{
			bool result = false;
			object[] customAttributes = t.GetCustomAttributes(inherit: true);
			foreach (object obj in customAttributes)
			{
				if (obj is AgentFactoryAttribute)
				{
					result = true;
					break;
				}
			}
			return result;
		}
	}
	public sealed class OnAgentErrorEventArgs : EventArgs
	{
		private global::System.Exception _error;

		private bool _errorHandled;

		private readonly WorkingSet _workingSet;

		public bool ErrorHandled
		{
			get
			{
				return _errorHandled;
			}
			set
			{
				_errorHandled = value;
			}
		}

		public WorkingSet WorkingSet => _workingSet;

		public global::System.Exception Error => _error;

		/// <summary>
		/// Both the exception and the working set must be non-null. ErrorHandled starts false.
		/// </summary>
		public OnAgentErrorEventArgs(global::System.Exception error, WorkingSet workingSet)
		{
			global::Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(error, "error", "OnAgentErrorEventArgs");
			global::Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(workingSet, "workingSet", "OnAgentErrorEventArgs");
			_errorHandled = false;
			_error = error;
			_workingSet = workingSet;
		}
	}
	public class ExportSettings
	{
		/// <summary>
		/// By default, exports go to the user's Personal (Documents) folder with OpenInExcel set to
		/// true.
		/// </summary>
		private string _exportFolder = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Personal);

		private bool _openInExcel = true;

		public string ExportFolder
		{
			get
			{
				return _exportFolder;
			}
			set
			{
				_exportFolder = value;
			}
		}

		public bool OpenInExcel
		{
			get
			{
				return _openInExcel;
			}
			set
			{
				_openInExcel = value;
			}
		}
	}
}
namespace Sage.AOF.Internal
{
	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Strings
	{
		private static ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				// No lock guards this check, so concurrent first calls may each build a manager;
				// the last one assigned is kept.
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("Sage.AOF.Internal.Strings", typeof(Strings).Assembly);
					resourceMan = resourceManager;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		/// A null resourceCulture makes ResourceManager look the string up in the current UI
		/// culture.
		/// </summary>
		internal static string CaughtAnException => ResourceManager.GetString("CaughtAnException", resourceCulture);

		internal static string PersistedSettings_InvalidChars => ResourceManager.GetString("PersistedSettings_InvalidChars", resourceCulture);

		internal Strings()
		{
		}
	}
}
