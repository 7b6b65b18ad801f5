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

        public bool IsValid() => m_Op != null;
        public bool IsDone => m_Op != null && m_Op.IsDone;
        public TObject Result => m_Op != null ? m_Op.Result : default;
        public AsyncOperationStatus Status => m_Op != null ? m_Op.Status : AsyncOperationStatus.None;
        public Exception OperationException => m_Op?.OperationException;
        public float PercentComplete => IsDone ? 1f : 0f;
        public Task<TObject> Task => m_Op.Task;

        /// <summary>Called when the load finishes; at once if it already has.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { if (m_Op.IsDone) value(this); else m_Op.Completed += value; }
            remove { m_Op.Completed -= value; }
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle) => new AsyncOperationHandle(handle.m_Op);
    }

    public struct AsyncOperationHandle
    {
        readonly Addressables.IOperation m_Op;
        internal AsyncOperationHandle(Addressables.IOperation op) { m_Op = op; }

        public bool IsValid() => m_Op != null;
        public bool IsDone => m_Op != null && m_Op.IsDone;
        public object Result => m_Op?.ResultObject;
        public AsyncOperationStatus Status => m_Op != null ? m_Op.Status : AsyncOperationStatus.None;
        public Exception OperationException => m_Op?.OperationException;
        public float PercentComplete => IsDone ? 1f : 0f;
        public Task<object> Task => m_Op.TaskObject;

        public event Action<AsyncOperationHandle> Completed
        {
            add { var h = this; if (m_Op.IsDone) value(h); else m_Op.CompletedObject += _ => value(h); }
            remove { }
        }

        public AsyncOperationHandle<T> Convert<T>() => new AsyncOperationHandle<T>((Addressables.AsyncOperation<T>)m_Op);
    }
}
