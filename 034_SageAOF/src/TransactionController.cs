/*
 * Tracks one open-transaction flag and raises events as it changes. BeginTransaction sets the flag
 * and raises TransactionStarted; CommitTransaction first lets CanCommit subscribers veto, then
 * raises TransactionCommitted and clears the flag; AbortTransaction raises TransactionAborted and
 * clears it. Begin must come before Commit or Abort, and a second Begin while open throws. Every
 * error is written to the event log before the InvalidOperationException is thrown.
 */
using System;
using System.ComponentModel;
using Sage.Diagnostics;
using System.Resources;

namespace Sage.AOF
{
    public sealed class TransactionController
    {
        public TransactionController()
        { }

        public void BeginTransaction()
        {
            // Throw an exception if we are
            // already in a transaction
            //
            if (_inTransaction)
            {
                string errorMsg = StringTable.GetString("HaveActiveTransactionError");
                EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);
                // Nested transactions are refused: a second Begin without Commit or Abort fails
                // here.
                throw new InvalidOperationException(errorMsg);
            }

            // we are now in a transaction
            _inTransaction = true;

            // trigger a transacton started event.
            OnTransactionStarted();
        }

        public void CommitTransaction()
        {
            // CanCommitTransaction throws TransactionRequiredError when no transaction is open, so
            // that case never reaches the UnableToCommitTransaction branch.
            if (CanCommitTransaction() == true)
            {
                OnTransactionCommitted();
                // The flag is cleared only after the handlers return, so if one throws, the
                // transaction stays open.
                _inTransaction = false;
            }
            else
            {
                string errorMsg = StringTable.GetString("UnableToCommitTransaction");
                EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);
                throw new InvalidOperationException(errorMsg);
            }
        }

        public void AbortTransaction()
        {
            // Throw an exception if we are
            // not in a transaction
            //
            MakeSureWeAreInATransaction();
            OnAbortTransaction();
            // As with commit, a throwing TransactionAborted handler leaves the flag set.
            _inTransaction = false;
        }

        public event EventHandler TransactionStarted;

        private void OnTransactionStarted()
        {
            if (TransactionStarted != null)
            {
                TransactionStarted(this, new EventArgs());
            }
        }

        public event CancelEventHandler CanCommit;

        public bool CanCommitTransaction()
        {
            // Throw an exception if we are
            // not in a transaction
            //
            MakeSureWeAreInATransaction();

            // cache the return value.
            bool retvalue = true;

            if (CanCommit != null)
            {
                // All handlers share these args, so the value of Cancel after the last handler
                // decides; one handler setting it to true makes this method return false and
                // Commit throw.
                CancelEventArgs args = new CancelEventArgs(false);
                CanCommit(this, args);
                retvalue = !args.Cancel;
            }

            // With no CanCommit subscribers the answer is true.
            return retvalue;
        }

        public event EventHandler TransactionCommitted;

        private void OnTransactionCommitted()
        {
            if (TransactionCommitted != null)
            {
                TransactionCommitted(this, new EventArgs());
            }
        }

        public event EventHandler TransactionAborted;

        private void OnAbortTransaction()
        {
            if (TransactionAborted != null)
            {
                TransactionAborted(this, new EventArgs());
            }
        }

        private void MakeSureWeAreInATransaction()
        {
            // Throw an exception if we are
            // not in a transaction
            //
            if (_inTransaction == false)
            {
                string errorMsg = StringTable.GetString("TransactionRequiredError");
                EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);
                throw new InvalidOperationException(errorMsg);
            }
        }

        private bool _inTransaction = false;
    }
}
