using System;

namespace VelraZo.DMCommon
{
   /// <summary>
   /// Event arguments carrying the parameters passed to a worker callback.
   /// </summary>
   public class WorkerEventArgs : EventArgs
   {
      private object[] _parameters;

      /// <summary>
      /// The array of parameters passed to the delegate assigned to a callback.
      /// </summary>
      public object[] Parameters
      {
         get { return _parameters; }
         set { _parameters = value; }
      }

      /// <summary>
      /// Default constructor.
      /// </summary>
      public WorkerEventArgs()
      {
      }

      /// <summary>
      /// Constructor specifying parameters.
      /// </summary>
      /// <param name="args">the delegate's parameters in an object array.</param>
      public WorkerEventArgs(object[] args)
      {
         // The array is stored by reference, not copied, so later changes made through the
         // original array are visible through Parameters.
         _parameters = args;
      }
   }

   /// <summary>
   /// Event arguments carrying a worker delegate and the parameters to pass to it.
   /// </summary>
   public class WorkerHandlerEventArgs : WorkerEventArgs
   {
      private EventHandler<WorkerEventArgs> _workerDelegate;

      /// <summary>
      /// The delegate used to invoke a method.
      /// </summary>
      public EventHandler<WorkerEventArgs> WorkerDelegate
      {
         get { return _workerDelegate; }
         set { _workerDelegate = value; }
      }

      /// <summary>
      /// Constructor specifying only the delegate.
      /// </summary>
      /// <param name="workerDelegate"></param>
      public WorkerHandlerEventArgs(EventHandler<WorkerEventArgs> workerDelegate)
      {
         // Parameters is left null when only the delegate is given.
         WorkerDelegate = workerDelegate;
      }

      /// <summary>
      /// Constructor specifying parameters.
      /// </summary>
      /// <param name="workerDelegate">The delegate to handle the call.</param>
      /// <param name="args">the delegate's parameters in an object array.</param>
      public WorkerHandlerEventArgs(EventHandler<WorkerEventArgs> workerDelegate, object[] args) : base(args)
      {
         this._workerDelegate = workerDelegate;
      }
   }
}
