using System;
using System.Globalization;
using System.ServiceProcess;
using Cypress.Licensing;

namespace dmUses
{
	/// <summary>
	/// The DocuVault licence as dmUses uses it: opens the licence key, reads the number of uses an
	/// activation code carries, activates the key, and starts or stops the server's services around
	/// an activation. Each call returns false on failure and leaves the reason in LastError.
	/// </summary>
	internal class CypressLicense
	{
		private static readonly TimeSpan _serviceTimeout = TimeSpan.FromSeconds(30);
		private string _lastError = "";

		public string LastError
		{
			get { return _lastError; }
		}

		public bool Initialize()
		{
			return Succeeded(LicenseKey.Open());
		}

		public bool GetUseCount(string registrationName, string activationCode, ref string uses)
		{
			int count;
			if (!Succeeded(LicenseKey.GetUseCount(registrationName, activationCode, out count)))
				return false;
			uses = count.ToString(CultureInfo.CurrentCulture);
			return true;
		}

		public bool Activate(string registrationName, string activationCode)
		{
			return Succeeded(LicenseKey.Activate(registrationName, activationCode));
		}

		public bool StartService(string serviceName)
		{
			return ChangeService(serviceName, ServiceControllerStatus.Running);
		}

		public bool StopService(string serviceName)
		{
			return ChangeService(serviceName, ServiceControllerStatus.Stopped);
		}

		private bool Succeeded(LicenseStatus status)
		{
			_lastError = LicenseKey.ErrorText(status);
			return status == LicenseStatus.Success;
		}

		/// <summary>Starts or stops the service (if not so already) and waits for it to get there.</summary>
		private bool ChangeService(string serviceName, ServiceControllerStatus wanted)
		{
			try
			{
				using (ServiceController service = new ServiceController(serviceName))
				{
					if (service.Status != wanted)
					{
						if (wanted == ServiceControllerStatus.Running)
							service.Start();
						else
							service.Stop();
						service.WaitForStatus(wanted, _serviceTimeout);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				_lastError = string.Format(CultureInfo.CurrentCulture, "Service '{0}': {1}", serviceName, ex.Message);
				return false;
			}
		}
	}
}
