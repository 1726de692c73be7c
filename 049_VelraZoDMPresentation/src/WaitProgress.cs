namespace VelraZo.DMPresentation
{
	#region References

	using System;
	using System.Threading;
	using System.Windows.Forms;

	using VelraZo.DMCommon;

	#region WaitProgress

	/// <summary>
	/// WaitProgress é uma classe usada para executar uma tarefa que possa demorar alguns segundos (ou muitos) em uma thread, exibindo uma interface 
	/// de para o usuário como ele não tem
	/// uma interface para interagir enquanto a operação esta sendo executada.
	/// Ele repassa os parametros que forão passados para ele a thread e recebe qualquer exceção que exceção lançada e joga de volta para a thread chamadora.
	/// Ele deve ser válido apenas por chamadas modais, onde voce pode apenas executar uma coisa por vez.
	/// Usage:
	/// WaitProgress.ShowDialog(new EventHandler&lt;WorkerEventArgs&gt;(this.WaitWorker), "Apagando lixeira");
	/// private void WaitWorker(object sender, WorkerEventArgs e)
	/// {
	///     //SEU CÓDIGO 
	///     
	/// }
	/// </summary>
	public class WaitProgress: IDisposable
	{
		private string _label;
		private EventHandler<WorkerEventArgs> _worker;
		private object[] _workerParams;
		private Exception _threadException;
		private IWin32Window _owner;
		WaitProgressForm _form;

		/// <summary>
		/// Construtor.
		/// </summary>
		/// <param name="worker">EventHandler que será executado na thread</param>
		/// <param name="label">Mensagem que será exibida ao usuário</param>
		/// <param name="owner">Janela proprietária do diálogo</param>
		public WaitProgress(EventHandler<WorkerEventArgs> worker, string label, IWin32Window owner)
		{
			_worker = worker;
			_label = label;
			_owner = owner;
		}

		/// <summary>
		/// Construtor para o caso de passar parametros para thread que executará o EventHandler representado pelo worker.
		/// </summary>
		/// <param name="worker">EventHandler que será executado na thread</param>
		/// <param name="args">Parametros passados para thread</param>
		/// <param name="label">Mensagem que será exibida ao usuário</param>
		public WaitProgress(EventHandler<WorkerEventArgs> worker, object[] args, string label) : this(worker, label, null)
		{
			// Reaches the worker through WorkerEventArgs. The other constructor leaves it null.
			_workerParams = args;
		}

		/// <summary>
		/// Permite atualizar a mensagem em que é exibida ao usuário durante a espera pela thread.
		/// Utilize esta propriedade para ir exibindo o andamento da thead.
		/// </summary>
		public string ProgressMessage
		{
			// Only valid while the dialog is shown. Before ShowDialog or after Dispose, _form is
			// null and this throws NullReferenceException.
			set{_form.ProgressMessage = value;}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		protected virtual void Dispose(bool disposing)
		{
			// Only the form holds resources. The static ShowDialog overloads dispose it through
			// their using blocks.
			if (disposing && (_form != null)) 
			{
				_form.Dispose();
				_form = null;
			}
		}

		#region Métodos ShowDialog

		public static void ShowDialog(EventHandler<WorkerEventArgs> worker, string label)
		{
			using (WaitProgress progress = new WaitProgress(worker, label, null)) 
			{
				progress.ShowDialog();
			}
		}

		public static void ShowDialog(EventHandler<WorkerEventArgs> worker, string label, IWin32Window owner)
		{
			using (WaitProgress progress = new WaitProgress(worker, label, owner)) 
			{
				progress.ShowDialog();
			}
		}

		public static void ShowDialog(EventHandler<WorkerEventArgs> worker, string label, IWin32Window owner, bool dlgMovable)
		{
			using (WaitProgress progress = new WaitProgress(worker, label, owner)) 
			{
				progress.ShowDialog(dlgMovable);
			}
		}

		/// <summary>
		/// Exibe uma caixa de diálogo modal que executa o EventHandler passado como paramêtro em uma thread.
		/// Os parametros passados em args são recuperados na thread no tipo WorkerEventArgs e estão disponíveis na propriedade Parameters
		/// Em caso de erro, será lançada uma exceção da classe VelraZo.DMCommon.WaitProgressException, que contém a exceção original.
		/// </summary>
		/// <param name="worker">EventHandler que será executado na thread</param>
		/// <param name="args">Parametros passados para thread, recuperados no EventHandler através da propriedade Parameters</param>
		/// <param name="label">Mensagem que será exibida ao usuário</param>
		public static void ShowDialog(EventHandler<WorkerEventArgs> worker, object[] args, string label)
		{
			using (WaitProgress progress = new WaitProgress(worker, args, label)) 
			{
				progress.ShowDialog();
			}
		}

		public void ShowDialog() 
		{
			InternalShowDialog(false);
		}

		public void ShowDialog(bool dlgMovable) 
		{
			InternalShowDialog(dlgMovable);
		}

		#endregion

		private void InternalShowDialog(bool dlgMovable)
		{
			// The worker thread is started once the dialog is shown. This thread then blocks in
			// ShowDialog until the worker closes the dialog.
			Thread thread = new Thread(new ThreadStart(DoWorkThreadFn));
			
			_form = new WaitProgressForm(_label);
			_form.Shown += delegate { thread.Start(); };
			
			//Esta atualização desafia a idéia de uma forma modal, mas como não é
			//Possível retirar a caixa de contole, e o titulo da janela, precisava de 
			//Uma idéia de como manter ativos estes elementos, neste ponto fazemos a parte de se comportar
			//Como uma janela normail, ficando disponível para movimetação.
			if (dlgMovable)
			{
				// With dlgMovable the dialog gets a control box and tool-window border, so the
				// user can move it while it stays modal.
				_form.ControlBox = true;
				_form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
				_form.Cursor = Cursors.Default;
				_form.ShowIcon = false;
			}
			if (_owner == null)
				_form.ShowDialog();
			else
				_form.ShowDialog(_owner);

			// The worker's exception is rethrown on the calling thread, wrapped in
			// WaitProgressException with the original inside.
			if (_threadException != null)
				throw new WaitProgressException(_threadException);
		}

		private void DoWorkThreadFn() 
		{
			if (_worker != null) 
			{
				// Sleep(0) gives up the rest of this thread's time slice to other ready threads
				// before the worker runs.
				Thread.Sleep(0);
				try 
				{
					_worker(this, new WorkerEventArgs (_workerParams));
				} 
				catch (Exception ex) 
				{
					// Catching every exception keeps it from escaping the worker thread. It is
					// stored so the caller's thread can rethrow it after the dialog closes.
					_threadException = ex;
				} 
				finally 
				{
					// Runs on success and on failure, so the modal ShowDialog in
					// InternalShowDialog can return either way.
					if (_form != null)
					{
						_form.BeginInvoke(new MethodInvoker(_form.ForceCloseDialog));
					}
				}
			}
		}
	}
	#endregion
}
#endregion
