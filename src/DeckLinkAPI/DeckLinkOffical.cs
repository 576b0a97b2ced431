#pragma warning disable 1591

namespace DeckLinkAPI
{
	/// <summary>
	/// COM interface from the DeckLink API; InterfaceType(1) marks it IUnknown-based, so methods
	/// are called in vtable order and must stay in declared order.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("E43D5870-2894-11DE-8C30-0800200C9A66")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkAudioInputPacket
	{
		/// <summary>
		/// PreserveSig returns the value directly instead of turning a failing HRESULT into an
		/// exception.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		int GetSampleFrameCount();

		/// <summary>
		/// The returned pointer refers to memory owned by the packet; it is only usable while the
		/// packet is alive.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void GetBytes(out System.IntPtr buffer);
	}
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("3EB2C1AB-0A3D-4523-A3AD-F40D7FB14E78")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkDisplayMode
	{
		/// <summary>
		/// Returns the mode code of this display mode directly, without HRESULT mapping.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		_BMDDisplayMode GetDisplayMode();
	}
	/// <summary>
	/// Capture-side interface of a DeckLink device; non-PreserveSig methods throw COMException on a
	/// failing HRESULT.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("C21CDB6E-F414-46E4-A636-80A566E0ED37")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkInput
	{
		/// <summary>
		/// The resulting mode and support flag come back through the out parameters.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void DoesSupportVideoMode([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDVideoConnection connection, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDDisplayMode requestedMode, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDPixelFormat requestedPixelFormat, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDVideoInputConversionMode conversionMode, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDSupportedVideoModeFlags flags, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out _BMDDisplayMode actualMode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out int supported);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void GetDisplayModeIterator([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out IDeckLinkDisplayModeIterator iterator);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void EnableVideoInput([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDDisplayMode displayMode, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDPixelFormat pixelFormat, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDVideoInputFlags flags);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void DisableVideoInput();

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void EnableAudioInput([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDAudioSampleRate sampleRate, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDAudioSampleType sampleType, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] uint channelCount);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void DisableAudioInput();

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void StartStreams();

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void StopStreams();

		/// <summary>
		/// The object passed here receives format change and frame arrival notifications once
		/// streams start.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void SetCallback([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDeckLinkInputCallback theCallback);
	}
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("C6FCE4C9-C4E4-4047-82FB-5D238232A902")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkInputCallback
	{
		/// <summary>
		/// Called by the driver when the detected input signal changes, with the new display mode
		/// and detected format flags.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void VideoInputFormatChanged([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDVideoInputFormatChangedEvents notificationEvents, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDeckLinkDisplayMode newDisplayMode, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDDetectedVideoInputFormatFlags detectedSignalFlags);

		/// <summary>
		/// Called per captured frame with its video frame and audio packet.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void VideoInputFrameArrived([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDeckLinkVideoInputFrame videoFrame, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDeckLinkAudioInputPacket audioPacket);
	}
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("50FB36CD-3063-4B73-BDBB-958087F2D8BA")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkIterator
	{
		/// <summary>
		/// Returns the next device through the out parameter.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void Next([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out IDeckLink deckLinkInstance);
	}
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("5F558200-4028-49BC-BEAC-DB3FA4A96E46")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkStatus
	{
		/// <summary>
		/// Reads a 64-bit status value for the given status ID.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void GetInt([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDDeckLinkStatusID statusID, out long value);
	}
	/// <summary>
	/// A captured frame; members are added after those of IDeckLinkVideoFrame in the vtable, so
	/// order must match the native layout.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("05CFE374-537C-4094-9A57-680525118F44")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkVideoInputFrame : IDeckLinkVideoFrame
	{
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		int GetWidth();

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		int GetHeight();

		/// <summary>
		/// Row bytes give the stride of one line in the buffer, which may exceed width times bytes
		/// per pixel.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		int GetRowBytes();

		/// <summary>
		/// The pointer refers to frame-owned memory valid only while the frame is held.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void GetBytes(out System.IntPtr buffer);
	}
	/// <summary>
	/// TypeIdentifier ties this local copy to the type library's enum so embedded interop types
	/// stay equivalent.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDAudioSampleRate")]
	public enum _BMDAudioSampleRate
	{
		/// <summary>
		/// Only 48 kHz is declared here.
		/// </summary>
		bmdAudioSampleRate48kHz = 48000
	}
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDAudioSampleType")]
	public enum _BMDAudioSampleType
	{
		/// <summary>
		/// Values equal the bit depth of a sample.
		/// </summary>
		bmdAudioSampleType16bitInteger = 16,
		bmdAudioSampleType32bitInteger = 32
	}
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDeckLinkStatusID")]
	public enum _BMDDeckLinkStatusID
	{
		/// <summary>
		/// Values are fixed by the native API and passed unchanged as U4; they must not be
		/// renumbered.
		/// </summary>
		bmdDeckLinkStatusDetectedVideoInputMode = 1685481837,
		bmdDeckLinkStatusDetectedVideoInputFormatFlags = 1685481062,
		bmdDeckLinkStatusDetectedVideoInputFieldDominance = 1685481060,
		bmdDeckLinkStatusDetectedVideoInputColorspace = 1685283692,
		bmdDeckLinkStatusDetectedVideoInputDynamicRange = 1685283954,
		bmdDeckLinkStatusDetectedSDILinkConfiguration = 1685285987,
		bmdDeckLinkStatusLockedLinks = 1819175788,
		bmdDeckLinkStatusCurrentVideoInputMode = 1668704621,
		bmdDeckLinkStatusCurrentVideoInputPixelFormat = 1668704624,
		bmdDeckLinkStatusCurrentVideoInputFlags = 1668704614,
		bmdDeckLinkStatusCurrentVideoOutputMode = 1668706157,
		bmdDeckLinkStatusCurrentVideoOutputFlags = 1668706150,
		bmdDeckLinkStatusPCIExpressLinkWidth = 1886873956,
		bmdDeckLinkStatusPCIExpressLinkSpeed = 1886154347,
		bmdDeckLinkStatusLastVideoOutputPixelFormat = 1869638008,
		bmdDeckLinkStatusReferenceSignalMode = 1919247981,
		bmdDeckLinkStatusReferenceSignalFlags = 1919247974,
		bmdDeckLinkStatusBusy = 1651864441,
		bmdDeckLinkStatusInterchangeablePanelType = 1768124532,
		bmdDeckLinkStatusDeviceTemperature = 1685351792,
		bmdDeckLinkStatusVideoInputSignalLocked = 1986622316,
		bmdDeckLinkStatusReferenceSignalLocked = 1919247980,
		bmdDeckLinkStatusReceivedEDID = 1701079396
	}
	/// <summary>
	/// Bit flags that can be combined, so each value is a distinct power of two.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDetectedVideoInputFormatFlags")]
	public enum _BMDDetectedVideoInputFormatFlags
	{
		bmdDetectedVideoInputYCbCr422 = 1,
		bmdDetectedVideoInputRGB444 = 2,
		bmdDetectedVideoInputDualStream3D = 4,
		bmdDetectedVideoInput12BitDepth = 8,
		bmdDetectedVideoInput10BitDepth = 16,
		bmdDetectedVideoInput8BitDepth = 32
	}
}
