using DravaRia.AtgCommunication;


namespace WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol {
	///<summary> Used for registering to events.</summary>
	///<remarks>  Possible Errors: AtgRequestFailedException</remarks>
	public enum EventTypes : uint {
		/// <summary>
		/// Values are sent to the card as event registration types. The value 0xC is not assigned
		/// here.
		/// </summary>
		Event = 1,
		BlockChange = 2,
		DebugMsg = 3,
		DataStreaming = 4,
		BlockRevisionUpdate = 5,
		ContainerChange = 6,
		BlockRemove = 7,
		SystemEvent = 8,
		IpChange = 9,
		Reconfigured = 0xA,
		LargeData = 0xB,
		ExtendedLog = 0xD,
		UserRightsChange = 0xE
	};

	// Callback for Async methds will have Exception if there is an error, e.g. AtgReqeustFailedException
	public interface IEnhancedDataExechange {
		/// <summary>
		/// Card data access over the socket. Every synchronous call has an asynchronous form that
		/// reports errors through the callback's exception argument.
		/// </summary>
		IAtgSocket Socket { get; set; }


		///<summary>Get an specified block from card.</summary>
		///<remarks>  Possible Errors: AtgNotAuthorizedException, AtgRequestFailedException, BlockIdExistException</remarks>
		T GetBlock<T>(BlockAddress<T> blockAddress) where T : AbstractBlock; // Normal Caller can just write code below -> card.GetBlock(new BlockAddress<SystemInfo>(0x10, 0x01))
		AbstractBlock GetBlock(BlockAddress blockAddress); // Needs to new BlockAddress(...), then cast e.g. var dev = (Device2Info)card.GetBlock(...)
		AbstractBlock GetBlock(byte componentID, byte index); // Does not need Blockaddress class

		///<summary>Sets a blocking.</summary>
		///<remarks>  Possible Errors: AtgNotAuthorizedException, AtgRequestFailedException</remarks>
		void SetBlock(AbstractBlock block);



		///<summary>Returns a container.</summary>
		///<remarks>  Possible Errors: ContainerIdNotFoundException, AtgNotAuthorizedException, AtgRequestFailedException</remarks>
		AtgContainer GetContainer(ushort containerID);



		///<summary>Set a container. Missing blocks will be deleted.</summary>
		///<remarks>  Possible Errors: AtgNotAuthorizedException, AtgRequestFailedException</remarks>
		void SetContainer(AtgContainer container);

		///<summary>Registers a block for updates. Updates will then appear by event without explicitely calling GetBlock or reading the value by the systemstatus block.</summary>
		///<remarks>  Possible Errors: AtgNotAuthorizedException, AtgRequestFailedException,</remarks>
		void RegisterBlockUpdate(byte componentID, byte index);

		///<summary>De-registration of block updates.</summary>
		///<remarks>  Possible Errors: AtgNotAuthorizedException, AtgRequestFailedException, AtgCheckBlockExistsException</remarks>
		void UnRegisterBlockUpdate(byte componentID, byte index);

		///<summary>Registration for updates to a containers.</summary>
		///<remarks>  Possible Errors: AtgNotAuthorizedException, AtgRequestFailedException, ContainerIdNotFoundException</remarks>
		void RegisterContainerUpdate(ushort containerID);

		///<summary>De-Registration from updates to a containers.</summary>
		///<remarks>  Possible Errors: AtgNotAuthorizedException, AtgRequestFailedException</remarks>
		void UnRegisterContainerUpdate(ushort containerID);



		/// <summary>
		/// Subscribes to one event type. Matching notifications arrive through the notification
		/// protocol.
		/// </summary>
		void RegisterEvents(EventTypes type);

		void UnRegisterEvents(EventTypes type);

		/// <summary>
		/// Lists files on the card one page at a time.
		/// </summary>
		ListFilesResult ListFiles(ushort pageNo, string path);
		/// <summary>
		/// Reads size bytes starting at position, so large files are fetched in chunks.
		/// </summary>
		FileDataResult GetFileData(string fileName, uint position, uint size);
		void Delete(string path);


		CardBaseInfo GetCardInfo();



		void GetBlockAsync(byte componentID, byte index, System.Action<System.Exception, AbstractBlock> callback);

		void SetBlockAsync(AbstractBlock block, System.Action<System.Exception> callback);

		void GetContainerAsync(ushort containerID, System.Action<System.Exception, AtgContainer> Callback);

		void SetContainerAsync(AtgContainer container, System.Action<System.Exception> callback);

		void RegisterBlockUpdateAsync(byte componentID, byte index, System.Action<System.Exception> callback);

		void UnRegisterBlockUpdateAsync(byte componentID, byte index, System.Action<System.Exception> callback);

		void RegisterContainerUpdateAsync(ushort containerID, System.Action<System.Exception> callback);

		void UnRegisterContainerUpdateAsync(ushort containerID, System.Action<System.Exception> callback);
		void RegisterEventsAsync(EventTypes type, System.Action<EventTypes, System.Exception> callback);

		void UnRegisterEventsAsync(EventTypes type, System.Action<EventTypes, System.Exception> callback);

		void ListFilesAsync(ushort pageNo, string path, System.Action<System.Exception, ListFilesResult> callback);

		void GetFileDataAsync(string fileName, uint position, uint size, System.Action<System.Exception, FileDataResult> callback);

		void DeleteAsync(string path, System.Action<System.Exception> callback);

		void GetCardInfoAsync(System.Action<System.Exception, CardBaseInfo> callback);

		/// <summary>
		/// Releases resources held by this exchange.
		/// </summary>
		void CleanUp();
	}
}
