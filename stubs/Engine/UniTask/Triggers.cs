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


        void OnDestroy() => cancellationTokenSource.Cancel();
    }
}

namespace Cysharp.Threading.Tasks
{
}
