using UnityEngine;

//소켓 통신을 통해 값 얻어온 값을 수정하기 위한 매니저
//일단 딜리게이트 큐로 대응했는데 좋은 방법일지는...
public class ReceiveManager : MonoSingleton<ReceiveManager>
{
    public delegate void VoidDelegate();

    System.Collections.Generic.Queue<VoidDelegate> voidDelegateQueue = new System.Collections.Generic.Queue<VoidDelegate>();

    /// <summary>
    /// Runs at most one queued delegate per FixedUpdate, on the main thread. Five queued callbacks
    /// therefore take five physics steps.
    /// </summary>
    private void FixedUpdate()
    {
        if (voidDelegateQueue.Count > 0)
        {
            voidDelegateQueue.Dequeue().Invoke();
        }
    }

    public void Add(VoidDelegate del)
    {
        voidDelegateQueue.Enqueue(del);
    }
}
