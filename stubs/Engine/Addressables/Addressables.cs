// Stand-in for Unity Addressables (not Unity's code): a load completes on a later frame of the engine loop with a blank asset of the asked type; Release frees it when its last load is released.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly List<IPendingOperation> pending = new List<IPendingOperation>();
        static readonly Dictionary<object, int> refCounts = new Dictionary<object, int>();
        static bool hooked;

        internal interface IPendingOperation { int StartFrame { get; } void Finish(); }

        internal interface IOperation
        {
            bool IsDone { get; }
            AsyncOperationStatus Status { get; }
            Exception OperationException { get; }
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var op = new AsyncOperation<TObject>(key, EngineLoop.FrameCount);
            if (!hooked) { hooked = true; EngineLoop.TaskUpdate += Tick; }
            pending.Add(op);
            return new AsyncOperationHandle<TObject>(op);
        }

        static void Tick()
        {
            if (pending.Count == 0) return;
            var due = pending.FindAll(p => p.StartFrame < EngineLoop.FrameCount);
            foreach (var p in due) { pending.Remove(p); p.Finish(); }
        }

        internal static void Track(object asset)
        {
            if (asset == null) return;
            refCounts.TryGetValue(asset, out int n);
            refCounts[asset] = n + 1;
        }

        /// <summary>Drops one load of the asset; the last release destroys it.</summary>
        public static void Release<TObject>(TObject obj)
        {
            // An object this stub never loaded is ignored without any message, whereas Unity
            // Addressables logs an error when asked to release an object it does not know.
            if (obj == null || !refCounts.TryGetValue(obj, out int n)) return;
            if (n > 1) { refCounts[obj] = n - 1; return; }
            refCounts.Remove(obj);
            if (obj is Object uo) Object.Destroy(uo);
        }


        /// <summary>A blank asset of the type: a ScriptableObject instance, a new GameObject, or a new object of the type.</summary>
        internal static TObject CreateBlank<TObject>(object key)
        {
            Type t = typeof(TObject);
            object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(t)) asset = ScriptableObject.CreateInstance(t);
            else if (t == typeof(GameObject)) asset = new GameObject();
            else asset = Activator.CreateInstance(t, true);
            if (asset is Object o) o.name = key?.ToString() ?? "";
            return (TObject)asset;
        }

        internal sealed class AsyncOperation<TObject> : IPendingOperation, IOperation
        {
            readonly object key;
            readonly TaskCompletionSource<TObject> tcs = new TaskCompletionSource<TObject>();
            public AsyncOperation(object key, int startFrame) { this.key = key; StartFrame = startFrame; }
            public int StartFrame { get; }
            public bool IsDone { get; private set; }
            public TObject Result;
            public AsyncOperationStatus Status { get; private set; } = AsyncOperationStatus.None;
            public Exception OperationException { get; private set; }
            public Action<AsyncOperationHandle<TObject>> Completed;

            public void Finish()
            {
                try
                {
                    // Every key succeeds here because the blank asset depends only on the type,
                    // whereas Unity Addressables fails the load, with an InvalidKeyException in
                    // OperationException, when the key is not in its catalog.
                    Result = CreateBlank<TObject>(key);
                    Track(Result);
                    Status = AsyncOperationStatus.Succeeded;
                }
                catch (Exception e)
                {
                    OperationException = e;
                    Status = AsyncOperationStatus.Failed;
                }
                IsDone = true;
                var cb = Completed;
                Completed = null;
                cb?.Invoke(new AsyncOperationHandle<TObject>(this));
                if (Status == AsyncOperationStatus.Succeeded) tcs.TrySetResult(Result);
                else tcs.TrySetException(OperationException);
            }
        }
    }
}
