/*
 * Manages a shared reference count on a remote resource. Each operation gets a configured
 * RefCountClient and calls it inside a TransactionScope. It parses the reply as a
 * MessageResponseCollection and throws on any reported error, so the scope completes only after a
 * clean reply. AddRef starts the inherited pulse after registering, and Release stops it once the
 * reported count drops to zero. Request values come from the inherited Mtd entries.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Sage.Messaging;
using System.Transactions;

namespace VelraZo.DMData
{
	public class RefCountClientProxy : LeaseClient, IDisposable
	{
		public RefCountClientProxy(int pulseInterval, string key)
			: base(pulseInterval, key)
		{
			// Set after the base constructor has run, on the Mtd values the base exposes.
			Mtd.MessageId = "RefCount";
		}

		/// <summary>
		/// Uses 3000 as the pulse interval.
		/// </summary>
		public RefCountClientProxy(string key)
			: this(3000, key)
		{
		}
		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The pulse stops before the release call, so it stays stopped even if the release
				// throws. Exceptions here reach the caller.
				EndPulse();
				using (RefCountClient client = RefCountClient.GetConfiguredInstance())
				{
					using (TransactionScope txScope = new TransactionScope())
					{
						string methods = client.Release(Mtd["ResourceKey"], Mtd["ClientId"]);
						MessageResponseCollection responses = new MessageResponseCollection(methods);
						// Throwing before Complete disposes the scope uncompleted, so the ambient
						// transaction rolls back.
						responses.ThrowExceptionIfErrorExists();
						txScope.Complete();
					}
				}
			}
		}

		#endregion

		public void AddRef()
		{
			try
			{
				using (RefCountClient client = RefCountClient.GetConfiguredInstance())
				{
					using (TransactionScope txScope = new TransactionScope())
					{
						// LeaseInterval is held as text and parsed with the invariant culture, so
						// "3000" reads the same under any locale.
						string methods = client.AddRef(Mtd["ResourceKey"], Mtd["Machine"], Mtd["User"], Mtd["ClientId"],
							Convert.ToInt64(Mtd["LeaseInterval"], CultureInfo.InvariantCulture));
						MessageResponseCollection responses = new MessageResponseCollection(methods);
						responses.ThrowExceptionIfErrorExists();
						txScope.Complete();
					}
				}

				// Reached only if the add-ref transaction completed, because any exception above
				// skips this call.
				StartPulse();
			}
			#region CATCH
			catch (Exception ex)
			{
				// Connection refused (socket error 10061), or a 503 in the inner exception, gets
				// the restart message. Any other error shows its own message.
				if(ex.Message.Contains("TCP error code 10061:") ||
                  (ex.InnerException != null && ex.InnerException.ToString().Contains("(503) Server Unavailable.")))
				{
				MessageBox.Show(VelraZo.DMData.Resources.DMData.msgRestartIIS, VelraZo.DMData.Resources.DMData.msgAppName,
				   MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					MessageBox.Show(string.Format(VelraZo.DMData.Resources.DMData.msgUnknownErrorInDmThreading, ex.Message), VelraZo.DMData.Resources.DMData.msgAppName,
						   MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			#endregion
		}

		public void Release()
		{
			try
			{
				using (RefCountClient client = RefCountClient.GetConfiguredInstance())
				{
					using (TransactionScope txScope = new TransactionScope())
					{
						string methods = client.Release(Mtd["ResourceKey"], Mtd["ClientId"]);
						MessageResponseCollection responses = new MessageResponseCollection(methods);
						responses.ThrowExceptionIfErrorExists();
						// The remaining count is the first return value of the first success. A
						// value of "0" stops the pulse, while "2" leaves it running.
						IReturnParams param = responses.Successes[0].ReturnParams;
						int count = XmlConvert.ToInt32(param[0].Value);
						if (count <= 0)
						{
							EndPulse();
						}
						txScope.Complete();
					}
					
				}
			}
			catch(Exception ex)
			{
				// Only connection failures are shown. Other exceptions are caught without a
				// message.
				if(ex.Message.Contains("TCP error code 10061:") ||
                  (ex.InnerException != null && ex.InnerException.ToString().Contains("(503) Server Unavailable.")))
				{
					MessageBox.Show(VelraZo.DMData.Resources.DMData.msgRestartIIS, VelraZo.DMData.Resources.DMData.msgAppName,
					   MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		public int Count
		{
			get
			{
				// Each read is a new round trip to the service.
				using (RefCountClient client = RefCountClient.GetConfiguredInstance())
				{
					using (TransactionScope txScope = new TransactionScope())
					{
						string methods = client.Count(Mtd["ResourceKey"]);
						MessageResponseCollection responses = new MessageResponseCollection(methods);
						responses.ThrowExceptionIfErrorExists();
						IReturnParams param = responses.Successes[0].ReturnParams;
						int count = XmlConvert.ToInt32(param[0].Value);
						txScope.Complete();
						return count;
					}
				}
			}
		}

		public string[] GetUserNames()
		{
			using (RefCountClient client = RefCountClient.GetConfiguredInstance())
			{
				using (TransactionScope txScope = new TransactionScope())
				{
					string methods = client.UserNames(Mtd["ResourceKey"]);
					MessageResponseCollection responses = new MessageResponseCollection(methods);
					responses.ThrowExceptionIfErrorExists();
					IReturnParams param = responses.Successes[0].ReturnParams;
					// Each return parameter becomes one name, in order. No parameters gives an
					// empty array.
					int cnt = param.Count;
					string[] sarr = new string[cnt];
					for (int i = 0; i < cnt; i++)
					{
						sarr[i] = param[i].Value;
					}
					txScope.Complete();
				    return sarr;
				}
			}
		}
	}
}
