// Stand-in for RhinoCommon: CommonObject, the base of all geometry (no native memory here).
using System;

namespace Rhino.Runtime
{
    [Serializable]
    public abstract class CommonObject : IDisposable
    {
        public virtual bool IsValid => true;

        public bool IsDocumentControlled => false;

        public bool IsValidWithLog(out string log)
        {
            log = IsValid ? string.Empty : GetType().Name + " is not valid.";
            return IsValid;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
