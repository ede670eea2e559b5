/*
 * Keeps one TCP connection to the game server, as a scene object that other code reaches through
 * Instance. Connect resolves the host and starts the ConnectJob coroutine. That coroutine waits up
 * to 5000 ms for the asynchronous connect callback, then starts a receive thread and a send
 * thread. SendMessage serializes outgoing messages into a locked queue, which the send thread
 * drains. The receive thread feeds bytes to a NetBuffer, and whatever it hands back goes into a
 * second locked queue. FixedUpdate drains that queue on the main thread, raises OnReceivedMessage
 * for each message, reports a lost link through OnDisconnected and drives the keep-alive timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// Size of mBuffer, which is the most a single Receive call can return. NetBuffer is given its
    /// own size of 64 * 1024 in Awake.
    /// </summary>
    private const int BUFFER_SIZE = 32 * 1024;

    /// <summary>
    /// Assigned in Awake rather than in CreateInstance, so any NetworkManager component that wakes
    /// becomes the instance, and the last one to wake replaces earlier ones.
    /// </summary>
    private static NetworkManager sInstance;
    private Socket mSocket;

    private Thread mThread;
    private Thread mSendThread;

    private byte[] mBuffer;
    private NetBuffer mNetBuffer;

    /// <summary>
    /// Set by CallBackMethod when BeginConnect finishes, whether it succeeded or not. ConnectJob
    /// polls it once per frame.
    /// </summary>
    private ManualResetEvent mTimeoutObject;

    /// <summary>
    /// Stop signal for both worker threads. It is set by Disconnect and Shutdown, checked at the
    /// end of each loop pass, and reset only when a new connection succeeds.
    /// </summary>
    private ManualResetEvent mThreadEvent;
    /// <summary>
    /// Each worker thread sets its own quit event (this one for the receive thread,
    /// mQuitSendThreadEvent for the send thread) as its last act, and Disconnect blocks on both.
    /// </summary>
    private ManualResetEvent mQuitThreadEvent;

    private ManualResetEvent mSendEvent;
    private ManualResetEvent mQuitSendThreadEvent;


    /// <summary>
    /// The receive thread writes to this queue and UpdateImpl reads it on the main thread. Every
    /// access locks the queue object itself.
    /// </summary>
    private Queue<NetMessage> mReceivedMessages;
    /// <summary>
    /// Holds serialized messages from Send until the send thread takes them. Every access locks the
    /// queue itself, and the queue is cleared at the start of each connect attempt.
    /// </summary>
    private Queue<byte[]> mSendQueue;

    /// <summary>
    /// Changed by ConnectJob, Disconnect, UpdateImpl and, through SetDisconnectState, both worker
    /// threads. The State enum below describes the cycle.
    /// </summary>
    private State mState;

    /// <summary>
    /// Written by the connect callback. ConnectJob reads it only after mTimeoutObject is set or its
    /// 5000 ms wait runs out.
    /// </summary>
    private bool mConnectionState;
    private Countdown mKeepAliveCountDown;
    private TReqMsgKeepAlive mKeepAliveMessage;

    /// <summary>
    /// Guarded by lock (this) because CallBackMethod clears it from a callback thread.
    /// </summary>
    private bool mConnecting;
    /// <summary>
    /// Used as the socket's SendTimeout in milliseconds, so a blocked Send on the send thread fails
    /// after 5 seconds.
    /// </summary>
    private int mSendTimeOut = 5000;

    /// <summary>
    /// AddComponent runs Awake at once on the new active object, so Instance is set by the time
    /// this returns. The result is true in both branches.
    /// </summary>
    public static bool CreateInstance()
    {
        if (sInstance == null) {
            GameObject netManager = new GameObject("NetworkManager"); // object will be destroyed when sceme changes.
            netManager.AddComponent<NetworkManager>();
        }

        return true;
    }

    /// <summary>
    /// Registers message types before any buffer exists. The keep-alive countdown is only given a
    /// real interval and callback once a connection succeeds in ConnectJob.
    /// </summary>
    void Awake()
    {
        sInstance = this;
        sInstance.RegisterMessages();

        mBuffer = new byte[BUFFER_SIZE];
        mNetBuffer = new NetBuffer(64 * 1024);
        mTimeoutObject = new ManualResetEvent(false);
        mThreadEvent = new ManualResetEvent(false);
        mQuitThreadEvent = new ManualResetEvent(false);
        mSendEvent = new ManualResetEvent(false);
        mQuitSendThreadEvent = new ManualResetEvent(false);
        mReceivedMessages = new Queue<NetMessage>();
        mKeepAliveCountDown = new Countdown(0.0f);
        mKeepAliveMessage = new TReqMsgKeepAlive();
        mSendQueue = new Queue<byte[]>();
    }

    /// <summary>
    /// Signals the worker threads, closes the socket and tears down the NetMessageFactory created
    /// in RegisterMessages. Unlike Disconnect, it does not wait for the threads to finish.
    /// </summary>
    public static void DestroyInstance()
    {
        if (sInstance != null) {
            sInstance.Shutdown();
        }

        sInstance = null;
    }

    public static NetworkManager Instance
    {
        get { return sInstance; }
    }

    /// <summary>
    /// Reports Socket.Connected, which reflects the last socket operation. Any exception from a
    /// closed socket is swallowed and reported as false.
    /// </summary>
    public bool IsConnected
    {
        get {
            bool connected = false;
            if (mSocket != null) {
                try {
                    connected = mSocket.Connected;
                }
                catch (System.Exception ) {
                }
            }

            return connected;
        }
    }

    private void Shutdown()
    {
        // Set first, so that both thread loops stop at their next check once closing the socket
        // makes Receive return or throw.
        mThreadEvent.Set();
        if (mSocket != null)
        {
            try
            {
                // Any of these steps can throw on a socket that is already closed or never
                // connected. A failure skips the remaining steps and is ignored.
                mSocket.Disconnect(false);
                mSocket.Shutdown(SocketShutdown.Both);
                mSocket.Close();
            }
            catch (System.Exception)
            {
            }
           
            mSocket = null;
        }

        NetMessageFactory.DestroyInstance();
    }

    /// <summary>
    /// Creates the factory and registers ack and notification types with it. No request type is
    /// registered in this method.
    /// </summary>
    private void RegisterMessages()
    {
        NetMessageFactory.CreateInstance();
        
        TAckMsgLoginGame.Register();
        TAckMsgLogoutGame.Register();
        TAckMsgGetRoomList.Register();
        TAckMsgLoginRoom.Register();
        TAckMsgLogoutRoom.Register();
        TAckMsgGetTableList.Register();
        TAckMsgLoginTable.Register();
        TAckMsgLogoutTable.Register();
        TAckMsgGetAlms.Register();
        TAckMsgChangeAvatar.Register();
        TAckMsgGetUserInfo.Register();
        TAckMsgGetUserBase.Register();
        TAckMsgGetUserExtend.Register();
        TAckMsgGetUserCurrency.Register();
        TAckMsgPayGame.Register();
        TAckMsgEndRound.Register();
        TAckMsgBeginRound.Register();
        AckAnimalOrdersEventArgs.Register();

        TNtyMsgLogoutGame.Register();
        TNtyMsgLoginRoom.Register();
        TNtyMsgLogoutRoom.Register();
        TNtyMsgLoginTableEx.Register();
        TNtyMsgLogoutTable.Register();
        TNtyMsgGetUserCurrency.Register();
        TNtyMsgPayGame.Register();

        TNtyMsgChatText.Register();
        TNtyMsgGameText.Register();
        TNtyMsgChatMotion.Register();
    }


    /// <summary>
    /// True from Connect until a successful callback or the end of ConnectJob. It is read under the
    /// same lock that the callback thread writes under.
    /// </summary>
    public bool IsConnecting
    {
        get {
            bool isConnecting = false;
            lock (this) {
                isConnecting = mConnecting;
            }

            return isConnecting;
        }
    }

    /// <summary>
    ///  connect to server with timeout.
    /// </summary>
    public void Connect(string ip, int port)
    {
        // A second Connect while one is pending is ignored, and neither event is raised for it.
        if (!IsConnecting)
        {
            lock (this)
            {
                mConnecting = true;
            }

            try
            {
                // Only the first resolved address is used. A resolution failure raises
                // OnConnectionFailed synchronously, before Connect returns.
                IPHostEntry hostInfo = Dns.Resolve(ip);
                IPAddress address = hostInfo.AddressList[0];
                IPEndPoint endPoint = new IPEndPoint(address, port);

                // The connect continues inside a coroutine, so Connect returns before the outcome
                // is known.
                StartCoroutine(ConnectJob(endPoint));
            }
            catch (System.Exception)
            {
                lock (this)
                {
                    mConnecting = false;
                }

                if (OnConnectionFailed != null)
                {
                    OnConnectionFailed(this, System.EventArgs.Empty);
                }
            }
        }
    }

    IEnumerator ConnectJob(IPEndPoint endPoint)
    {
        mState = State.NOT_CONNECTED;

        // Cleared so that messages queued before this attempt are not sent on the new socket.
        // Messages queued after this point, while the connect is pending, are kept and sent once
        // the send thread runs.
        lock (mSendQueue) {
            mSendQueue.Clear();
        }

        mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        mTimeoutObject.Reset();
        mConnectionState = false;

        // The send buffer is set to 16 bytes. NoDelay turns off Nagle's algorithm, so small
        // messages such as keep-alives are not held back to be coalesced.
        mSocket.SendBufferSize = 16;
        mSocket.SendTimeout = mSendTimeOut;
        mSocket.NoDelay = true;
        // The socket itself is passed as the async state, so the callback finishes the connect on
        // that same object even if mSocket is replaced later.
        mSocket.BeginConnect(endPoint, new System.AsyncCallback(CallBackMethod), mSocket);

        System.DateTime startTime = System.DateTime.Now;
        // Polls once per frame, because yield return 0 resumes on the next frame. The loop ends
        // when the callback signals or 5000 ms of wall-clock time pass, whichever comes first.
        while (true)
        {
            yield return 0;
            System.TimeSpan diff = System.DateTime.Now - startTime;

            if (mTimeoutObject.WaitOne(0, false) || diff.TotalMilliseconds >= 5000)
            {
                break;
            }
        }

        // If the callback has not run by the deadline, mConnectionState is still false from the
        // reset above, and the attempt counts as failed.
        if (mConnectionState)
        {
            mThreadEvent.Reset();
            mQuitThreadEvent.Reset();
            mQuitSendThreadEvent.Reset();

            // The state is CONNECTED before the threads start, so a drop right after connecting
            // still becomes DISCONNECTED and raises OnDisconnected.
            mState = State.CONNECTED;
            
            // Each worker thread gets a 1 MB stack.
            mThread = new Thread(SocketThreadFunc, 1024*1024);
            mSendThread = new Thread(SendThreadFunc, 1024*1024);
            
            mThread.Start();
            mSendThread.Start();

            // Starts the keep-alive cycle. KeepAlive restarts the countdown each time it fires.
            mKeepAliveCountDown.Restart(GameConstants.KEEP_ALIVE_INTERVAL, this.KeepAlive);
            

            if (OnConnectionSuccess != null)
            {
                OnConnectionSuccess(this, System.EventArgs.Empty);
                Debug.Log(string.Format("Connected to {0}", endPoint.Address));
            }
        }
        else
        {
            // The failed or timed-out socket is closed, so it is not left open until the next
            // attempt replaces it.
            if (mSocket != null)
            {
                mSocket.Close();
                mSocket = null;
            }

            if (OnConnectionFailed != null)
            {
                OnConnectionFailed(this, System.EventArgs.Empty);
            }

            Debug.Log(string.Format("Failed to connect to {0}", endPoint.Address));
        }

        // Cleared here as well, because on failure or timeout the callback never clears it.
        lock (this)
        {
            mConnecting = false;
        }
    }

    /// <summary>
    /// Closing the socket is what unblocks a pending Receive so the receive thread can exit. The
    /// caller then blocks until both threads have set their quit events.
    /// </summary>
    public void Disconnect()
    {
        mThreadEvent.Set();

        try {
            if (mSocket != null) {
                mSocket.Shutdown(SocketShutdown.Both);
                mSocket.Close();
                mSocket = null;
            }
        }
        catch (System.Exception e) {
            Debug.Log(e.Message);
        }

        // Waits only for threads that were started; the quit events of threads never started are
        // never set.
        if (mThread != null) {
            mQuitThreadEvent.WaitOne();
            mQuitSendThreadEvent.WaitOne();
        }
        // Set after the threads have quit, which overwrites the DISCONNECTED they left through
        // SetDisconnectState. When Disconnect is called on the main thread, UpdateImpl cannot run
        // in between, so a deliberate disconnect does not raise OnDisconnected.
        mState = State.NOT_CONNECTED;
    }

    public event System.EventHandler<System.EventArgs> OnConnectionSuccess;
    public event System.EventHandler<System.EventArgs> OnConnectionFailed;
    public event System.EventHandler<NetMessage>       OnReceivedMessage;
    public event System.EventHandler<System.EventArgs> OnDisconnected;

    /// <summary>
    /// Runs at the fixed physics rate, not once per frame. Inside FixedUpdate, Time.deltaTime
    /// returns the fixed step.
    /// </summary>
    void FixedUpdate()
    {
        UpdateImpl();
    }

    /// <summary>
    /// Handlers run while mReceivedMessages is locked, so the receive thread waits in
    /// EnqueueMessage until the whole batch is handled. With no subscriber, messages stay queued
    /// until one subscribes.
    /// </summary>
    public void UpdateImpl()
    {
        System.EventHandler<NetMessage> messageHandler = OnReceivedMessage;
        if (messageHandler != null) {
            lock (mReceivedMessages) {
                NetMessage message = null;
                while (mReceivedMessages.Count > 0) {
                    message = mReceivedMessages.Dequeue();
                    messageHandler(this, message);
                }
            }
        }

        // A worker thread sets DISCONNECTED. It becomes exactly one OnDisconnected on the main
        // thread and is then reset to NOT_CONNECTED.
        if (mState == State.DISCONNECTED) {
            if (OnDisconnected != null) {
                OnDisconnected(this, System.EventArgs.Empty);
            }
            mState = State.NOT_CONNECTED;
        }
        else {
            // The keep-alive countdown ticks in every other state, including NOT_CONNECTED.
            mKeepAliveCountDown.Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// Sends the same message object every time. When there is no socket, Send returns false and
    /// the keep-alive is dropped, but the countdown is still restarted.
    /// </summary>
    private void KeepAlive()
    {
        SendMessage(mKeepAliveMessage);
        mKeepAliveCountDown.Restart(GameConstants.KEEP_ALIVE_INTERVAL, KeepAlive);
    }

    /// <summary>
    /// Runs on a thread-pool thread once BeginConnect completes. mConnecting is cleared here only
    /// when EndConnect returns; otherwise ConnectJob clears it.
    /// </summary>
    private void CallBackMethod(System.IAsyncResult ar)
    {
        try {
            Socket clientSocket = (Socket)ar.AsyncState;
            clientSocket.EndConnect(ar);

            // EndConnect throws on failure; the catch still signals, so ConnectJob reports the
            // failure at once instead of after the 5000 ms timeout.
            mConnectionState = clientSocket.Connected;

            lock(this) {
                mConnecting = false;
            }

            mTimeoutObject.Set();
        }
        catch (System.Exception) {
            mTimeoutObject.Set();
        }
    }

    /// <summary>
    /// Only queues the bytes, so true means queued, not delivered. Returns false when no socket
    /// exists, which is before the first connect attempt and after a disconnect or failed attempt.
    /// </summary>
    public bool Send(byte[] buffer)
    {
        bool success = false;
        if (mSocket != null) {
            lock (mSendQueue) {
                mSendQueue.Enqueue(buffer);
            }

            success = true;
        }

        return success;
    }

    /// <summary>
    /// Completion callback for an asynchronous send that carries its buffer as the state object. It
    /// compares the byte count from EndSend with the buffer length and only logs a mismatch.
    /// </summary>
    private void Send_Callback(System.IAsyncResult ar)
    {
        try {
            // Retrieve the sent buffer from the state object.
            byte[] buffer = (byte[])ar.AsyncState;

            // Complete sending the data to the remote device.
            if (mSocket != null) {
                if (buffer.Length != mSocket.EndSend(ar)) {
                    Debug.Log("Send partially!!!!!!########################");
                }
            }
        }
        catch (System.Exception) {
        }
    }

    /// <summary>
    /// Either worker thread may call this, possibly both. The state only moves away from CONNECTED,
    /// so a second call leaves it alone. Closing the socket makes the other thread's blocked call
    /// fail, so that thread ends too.
    /// </summary>
    void SetDisconnectState()
    {
        if (mState == State.CONNECTED) {
            mState = State.DISCONNECTED;
        }

        if (mSocket != null) {
            try {
                mSocket.Shutdown(SocketShutdown.Both);
                mSocket.Close();
            }
            catch (System.Exception ) {
            }
            mSocket = null;
        }
    }

    /// <summary>
    /// Serializes on the calling thread into a fresh array, so the message object can be cleared
    /// and reused right after this returns. FixSize gets the same writer after Save has written the
    /// whole message.
    /// </summary>
    public bool SendMessage(NetMessage message)
    { 
        MemoryStream ms = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(ms);
        

        message.Save(writer);
        message.FixSize(writer);

        bool success = Send(ms.ToArray());
        ms.Close();
        writer.Close();

        return success;
    }

    /// <summary>
    /// Sends one queued buffer per pass with a blocking Send, which SendTimeout bounds, and sleeps
    /// 1 ms when the queue is empty. An exception such as a timeout marks the link lost. Both the
    /// break and the catch path end by setting mQuitSendThreadEvent.
    /// </summary>
    private void SendThreadFunc()
    {
        try
        {
            while (true) {
                if (mSocket == null || !mSocket.Connected)
                {
                    SetDisconnectState();
                    break;
                }

                byte[] send = null;
                lock (mSendQueue) {
                    if (mSendQueue.Count > 0) {
                        send = mSendQueue.Dequeue();
                    }
                }

                if (send != null) {
                    mSocket.Send(send);
                }
                else {
                    System.Threading.Thread.Sleep(1);
                }

                if (mThreadEvent.WaitOne(0, false))
                {
                    break;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            SetDisconnectState();
        }

        mQuitSendThreadEvent.Set();
    }

    /// <summary>
    /// Receive blocks until data arrives, the peer closes or the socket is closed. mThreadEvent is
    /// only checked after Receive returns, so closing the socket is what actually stops this
    /// thread. NetBuffer is given EnqueueMessage as its callback, so whatever it passes back is
    /// queued from this thread.
    /// </summary>
    private void SocketThreadFunc()
    {
        while (true)
        {
            try
            {
                if (mSocket == null || !mSocket.Connected)
                {
                    SetDisconnectState();
                    break;
                }

                // The size passed to AppendData is recv, not mBuffer.Length, so bytes left in
                // mBuffer from an earlier, longer read are not appended again.
                int recv = mSocket.Receive(mBuffer);
                if (recv > 0)
                {
                    mNetBuffer.AppendData(mBuffer, recv, this.EnqueueMessage);
                }
                else
                {
                    // Zero bytes means the server closed the connection in an orderly way.
                    Debug.Log("Server disconnected..");
                    SetDisconnectState();
                    break;
                }

                if (mThreadEvent.WaitOne(0, false))
                {
                    break;
                }
            }
            catch (System.Net.Sockets.SocketException e)
            {
                // SocketException is caught before the general handler so that its error code can
                // be logged. Both handlers treat the link as lost.
                Debug.Log(e.Message + "\nError Code:" + e.ErrorCode);
                SetDisconnectState();
                break;
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
                SetDisconnectState();
                break;
            }
        }

        mQuitThreadEvent.Set();
    }

    /// <summary>
    /// Null messages are dropped rather than queued.
    /// </summary>
    private void EnqueueMessage(NetMessage message)
    {
        if (message != null) {
            lock (mReceivedMessages) {
                mReceivedMessages.Enqueue(message);
            }
        }
    }

    /// <summary>
    /// ConnectJob moves NOT_CONNECTED to CONNECTED. A worker thread that loses the link moves
    /// CONNECTED to DISCONNECTED. UpdateImpl moves DISCONNECTED back to NOT_CONNECTED after raising
    /// OnDisconnected. Disconnect and a new ConnectJob also reset the state to NOT_CONNECTED.
    /// </summary>
    private enum State
    {
        NOT_CONNECTED,
        CONNECTED,
        DISCONNECTED
    }
}
