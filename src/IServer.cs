/*
 * Contract for a server link: requests go out through the methods, and acknowledgements,
 * notifications and disconnection come back as events.
 */
using System;

internal interface IServer
{
    event EventHandler<TAckMsgPayGame> OnPayGame;
    event EventHandler<TAckMsgBeginRound> OnBeginRound;
    event EventHandler<TAckMsgEndRound> OnEndRound;
    event EventHandler<TNtyMsgPayGame> OnNtyPayGame;
    event EventHandler<AckAnimalOrdersEventArgs> OnAckOrders;
	event EventHandler<TAckMsgLoginTable> OnAckLoginTable;
	event EventHandler<EventArgs> OnDisconnected;

    void PayGame(uint slot, uint score);
    /// <summary>
    /// Array overload that takes only slots and no score argument.
    /// </summary>
    void PayGame(uint[] slots);
    void RequestAnimalOrders();

	void Initialize();
	void Shutdown();
	void Update();

    bool IsOnline { get; }
}
