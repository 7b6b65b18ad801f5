// Stand-in for UniTask's destroy trigger (not UniTask's code): a hidden component whose token is cancelled when its GameObject is destroyed.
using System.Threading;
using Cysharp.Threading.Tasks.Triggers;
using UnityEngine;

namespace Cysharp.Threading.Tasks.Triggers
{
    [DisallowMultipleComponent]
    public sealed class AsyncDestroyTrigger : MonoBehaviour
    {
        readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public CancellationToken CancellationToken => cancellationTokenSource.Token;

        void OnDestroy() => cancellationTokenSource.Cancel();
    }
}

namespace Cysharp.Threading.Tasks
{
    public static class AsyncTriggerExtensions
    {
        /// <summary>A token cancelled when the component's GameObject is destroyed (already cancelled if it is).</summary>
        public static CancellationToken GetCancellationTokenOnDestroy(this Component component)
        {
            if (component == null) return new CancellationToken(true);
            var trigger = component.GetComponent<AsyncDestroyTrigger>();
            if (trigger == null) trigger = component.gameObject.AddComponent<AsyncDestroyTrigger>();
            return trigger.CancellationToken;
        }
    }
}
