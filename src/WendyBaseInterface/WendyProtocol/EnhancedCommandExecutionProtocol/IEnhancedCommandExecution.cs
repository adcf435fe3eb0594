using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDeviceInterface.DeviceFunctions;
using System;

namespace WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol {
	/// <summary>
	/// Command serialized to bytes and identified by its command ID.
	/// </summary>
	public interface IWendyCommand : ByteSerializable {
		ushort GetCmdId();
	}
	/// <summary>
	/// Command whose response payload is decoded into TResponse.
	/// </summary>
	public interface IWendyCommandWithResponseData<TResponse> : IWendyCommand, ByteSerializable {
		TResponse HandleResponsePayload(Byte[] payloadBytes);

	}

	public interface IEnhancedCommandExecution {
		IAtgSocket Socket { get; set; }

		// Should wait for response (if response expected) or error
		// Can throw: AtgRequestFailedException, AtgNotAuthorizedException
		void ExcuteCmd(IWendyCommand cmd, ICredentials credentials = null, UInt32 timeout = 0);

		//Should wait for response (if response expected) if cmd doesnt expect response return default(T) (Usually null
		//Can throw: AtgRequestFailedException, AtgNotAuthorizedException
		T ExcuteCmd<T>(IWendyCommandWithResponseData<T> cmd, ICredentials credentials = null, UInt32 timeout = 0);
	}




}
