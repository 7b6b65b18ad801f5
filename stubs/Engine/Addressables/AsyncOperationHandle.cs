// Stand-in for Unity ResourceManager's AsyncOperationHandle (not Unity's code): a view on an Addressables load with IsDone, Result, Status, Completed and a Task.
using System;
using System.Threading.Tasks;
using UnityEngine.AddressableAssets;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None = 0, Succeeded = 1, Failed = 2 }

    public struct AsyncOperationHandle<TObject>
    {
        readonly Addressables.AsyncOperation<TObject> m_Op;
        internal AsyncOperationHandle(Addressables.AsyncOperation<TObject> op) { m_Op = op; }

        public bool IsDone => m_Op != null && m_Op.IsDone;
        public TObject Result => m_Op != null ? m_Op.Result : default;
        public AsyncOperationStatus Status => m_Op != null ? m_Op.Status : AsyncOperationStatus.None;
        public Exception OperationException => m_Op?.OperationException;

        /// <summary>Called when the load finishes; at once if it already has.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { if (m_Op.IsDone) value(this); else m_Op.Completed += value; }
            remove { m_Op.Completed -= value; }
        }

    }

}
