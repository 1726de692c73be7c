using System.Data;
using System.Collections.Generic;
using Sage.Data.AOF;
using Sage.AOF;

namespace Sage.Business.AOF
{
    /// <summary>
    /// This class exposes a method, Emit, that returns
    /// a string representing the method call described in the text used to
    /// create it.  That is if you create a ServiceToken using the text
    /// wsS(SomeService).Add({3,5}) then the value returned by calling Emit
    /// invokes the method "Add" on workingSet.GetValue("SomeService") by reflection,
    /// passing the emitted parameters in an object array.
    /// </summary>
    public class ServiceToken: IToken
    {
        #region IToken Members
        string _serviceName;
        string _methodName;
        List<IToken> _parameters;
        #endregion

        public string Name
        {
            get { return "ServiceToken"; }
        }

        public string Emit(IEnvironment env)
        {
            List<string> listParams = new List<string>();
            // Each parameter is emitted by itself, and the pieces are only joined with spaces, so
            // separating commas have to come from the parameter tokens themselves.
            foreach (IToken token in _parameters)
                listParams.Add(token.Emit(env) + " ");
            // The doubled braces give literal braces inside the new object[] initializer. The
            // service is fetched twice, once to find the method and once as the target.
            string output = string.Format("workingSet.GetValue(\"{0}\").GetType().GetMethod(\"{1}\").Invoke(workingSet.GetValue(\"{0}\"), new object[] {{{2}}})",
                _serviceName, _methodName, string.Join(" ", listParams.ToArray()));

            return output;
        }

        public string serviceName
        {
            get { return _serviceName; }
            set { _serviceName = value; }
        }

        public string methodName
        {
            get { return _methodName; }
            set { _methodName = value; }
        }

        public List<IToken> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
    }
}
