#pragma warning disable 1591

namespace DeckLinkAPI
{
	/// <summary>
	/// The Guid is the interface IID used in QueryInterface. InterfaceType(1) is
	/// InterfaceIsIUnknown, so the methods follow IUnknown's three slots with no IDispatch slots.
	/// Members map to vtable slots in declaration order, so reordering or inserting members changes
	/// which native method each call reaches.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("E43D5870-2894-11DE-8C30-0800200C9A66")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkAudioInputPacket
	{
		/// <summary>
		/// With PreserveSig the native return value comes back as the result instead of being
		/// treated as an HRESULT. The sample frame count therefore arrives directly and nothing is
		/// thrown.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		int GetSampleFrameCount();

		/// <summary>
		/// Without PreserveSig a failing HRESULT becomes a COMException. The out IntPtr points into
		/// unmanaged memory held by the packet; this signature copies nothing into managed memory.
		/// Its length is GetSampleFrameCount() times channels times bytes per sample.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void GetBytes(out System.IntPtr buffer);
	}
	/// <summary>
	/// The newDisplayMode object passed to VideoInputFormatChanged implements this interface.
	/// GetDisplayMode gives the mode code, which can then be passed to EnableVideoInput.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("3EB2C1AB-0A3D-4523-A3AD-F40D7FB14E78")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkDisplayMode
	{
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		_BMDDisplayMode GetDisplayMode();
	}
	/// <summary>
	/// Capture control for one device, reached by casting an IDeckLink object. Every method here
	/// lacks PreserveSig, so a rejected call throws COMException instead of returning a code.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("C21CDB6E-F414-46E4-A636-80A566E0ED37")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkInput
	{
		/// <summary>
		/// Asks whether the device can capture requestedMode in requestedPixelFormat on the given
		/// connection. The answer comes back in supported as a native BOOL, where any nonzero value
		/// means yes, and the mode the device would use comes back in actualMode.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void DoesSupportVideoMode([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDVideoConnection connection, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDDisplayMode requestedMode, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDPixelFormat requestedPixelFormat, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDVideoInputConversionMode conversionMode, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDSupportedVideoModeFlags flags, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out _BMDDisplayMode actualMode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out int supported);

		/// <summary>
		/// The iterator it returns is declared without members, so this declaration cannot walk the
		/// modes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void GetDisplayModeIterator([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out IDeckLinkDisplayModeIterator iterator);

		/// <summary>
		/// pixelFormat fixes the byte layout of every frame passed to VideoInputFrameArrived. flags
		/// may switch on format detection.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void EnableVideoInput([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDDisplayMode displayMode, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDPixelFormat pixelFormat, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDVideoInputFlags flags);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void DisableVideoInput();

		/// <summary>
		/// For 48 kHz, 16-bit, 2 channels, each sample frame is 2 × 16 / 8 = 4 bytes. A packet of
		/// 1601 frames is then 6404 bytes at its GetBytes pointer.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void EnableAudioInput([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDAudioSampleRate sampleRate, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] _BMDAudioSampleType sampleType, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] uint channelCount);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void DisableAudioInput();

		/// <summary>
		/// Streams carry data from the inputs enabled above to the callback given to SetCallback.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void StartStreams();

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void StopStreams();

		/// <summary>
		/// The managed object is passed as a COM interface pointer, so the runtime wraps it in a
		/// COM-callable wrapper that native code calls through.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void SetCallback([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDeckLinkInputCallback theCallback);
	}
	/// <summary>
	/// Implemented by managed code and registered through IDeckLinkInput.SetCallback. The driver
	/// calls these methods, so the implementation must keep to this member order.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("C6FCE4C9-C4E4-4047-82FB-5D238232A902")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkInputCallback
	{
		/// <summary>
		/// notificationEvents and detectedSignalFlags are bit masks, so several bits can be set in
		/// one call. The values are listed in _BMDVideoInputFormatChangedEvents and
		/// _BMDDetectedVideoInputFormatFlags.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void VideoInputFormatChanged([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDVideoInputFormatChangedEvents notificationEvents, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDeckLinkDisplayMode newDisplayMode, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDDetectedVideoInputFormatFlags detectedSignalFlags);

		/// <summary>
		/// A frame and its audio packet arrive together in one call. Their buffers are read through
		/// each object's GetBytes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void VideoInputFrameArrived([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDeckLinkVideoInputFrame videoFrame, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDeckLinkAudioInputPacket audioPacket);
	}
	/// <summary>
	/// Created through the CDeckLinkIterator coclass and walked with repeated calls to Next.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("50FB36CD-3063-4B73-BDBB-958087F2D8BA")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkIterator
	{
		/// <summary>
		/// Without PreserveSig only failure HRESULTs throw. A success code such as S_FALSE returns
		/// normally, so callers test the out value for null to find the end of the list.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void Next([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out IDeckLink deckLinkInstance);
	}
	/// <summary>
	/// Read-only status queries on a device, reached by casting an IDeckLink object.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("5F558200-4028-49BC-BEAC-DB3FA4A96E46")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkStatus
	{
		/// <summary>
		/// Reads one integer status item chosen by statusID into a 64-bit value. If the driver
		/// fails the query, the call throws COMException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void GetInt([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] _BMDDeckLinkStatusID statusID, out long value);
	}
	/// <summary>
	/// Each frame passed to VideoInputFrameArrived comes through this interface.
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
		/// GetRowBytes is the stride between rows. The buffer from GetBytes spans GetRowBytes() *
		/// GetHeight() bytes; for 8-bit UYVY at 1920 × 1080 that is at least 3840 * 1080 =
		/// 8,294,400 bytes.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		int GetRowBytes();

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void GetBytes(out System.IntPtr buffer);
	}
	/// <summary>
	/// The two TypeIdentifier arguments, the type library GUID and the full type name, must match
	/// other assemblies' declarations for the CLR to treat them as the same type.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDAudioSampleRate")]
	public enum _BMDAudioSampleRate
	{
		/// <summary>
		/// The value is the rate in hertz, and it is passed to EnableAudioInput as an unsigned
		/// 32-bit number.
		/// </summary>
		bmdAudioSampleRate48kHz = 48000
	}
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDAudioSampleType")]
	public enum _BMDAudioSampleType
	{
		/// <summary>
		/// Each value equals the bits per sample, so bytes per sample are value / 8, giving 2 and
		/// 4.
		/// </summary>
		bmdAudioSampleType16bitInteger = 16,
		bmdAudioSampleType32bitInteger = 32
	}
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDeckLinkStatusID")]
	public enum _BMDDeckLinkStatusID
	{
		/// <summary>
		/// Each member is a statusID for IDeckLinkStatus.GetInt. Only the number is sent to the
		/// driver.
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
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDetectedVideoInputFormatFlags")]
	public enum _BMDDetectedVideoInputFormatFlags
	{
		/// <summary>
		/// The flags combine with OR; a 10-bit YCbCr signal reports 1 | 16 = 17 in
		/// detectedSignalFlags.
		/// </summary>
		bmdDetectedVideoInputYCbCr422 = 1,
		bmdDetectedVideoInputRGB444 = 2,
		bmdDetectedVideoInputDualStream3D = 4,
		bmdDetectedVideoInput12BitDepth = 8,
		bmdDetectedVideoInput10BitDepth = 16,
		bmdDetectedVideoInput8BitDepth = 32
	}
}
namespace DeckLinkAPI
{
	/// <summary>
	/// One device; the program only queries it for IDeckLinkInput and IDeckLinkStatus, so no
	/// method is declared (vtable order would otherwise matter).
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("C418FBDD-0587-48ED-8FE5-640F0A14AF91")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLink
	{
	}
	/// <summary>
	/// Base of IDeckLinkVideoInputFrame, which redeclares the members it calls.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("3F716FE0-F023-4111-BE5D-EF4414C05B17")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkVideoFrame
	{
	}
	/// <summary>
	/// Only the out type of IDeckLinkInput.GetDisplayModeIterator; its result is never used.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("9C88499F-F601-4021-B80B-032E4EB41C35")]
	[System.Runtime.InteropServices.InterfaceType(1)]
	[System.Runtime.InteropServices.TypeIdentifier]
	public interface IDeckLinkDisplayModeIterator
	{
	}
	/// <summary>
	/// Type-library pattern: the interface names the coclass, so a created COM object can be cast
	/// to it and used as an IDeckLinkIterator.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("50FB36CD-3063-4B73-BDBB-958087F2D8BA")]
	[System.Runtime.InteropServices.CoClass(typeof(CDeckLinkIteratorClass))]
	public interface CDeckLinkIterator : IDeckLinkIterator
	{
	}
	/// <summary>
	/// The Guid is CLSID_CDeckLinkIterator, the class the driver registers.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("BA6C6F44-6DA5-4DCE-94AA-EE2D1372A676")]
	public class CDeckLinkIteratorClass
	{
	}
	/// <summary>
	/// The whole SDK list so that a detected mode's ToString() gives its name; values are the
	/// SDK FourCCs (big-endian ASCII) and no two members share a value, which would make the
	/// name ambiguous.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDisplayMode")]
	public enum _BMDDisplayMode
	{
		// SD
		bmdModeNTSC = 1853125475,
		/// <summary>
		/// A detected value missing from this list prints as a plain number through ToString(), so
		/// a mode must be listed here to be shown by name.
		/// </summary>
		bmdModeNTSC2398 = 1853108787,
		bmdModePAL = 1885432864,
		bmdModeNTSCp = 1853125488,
		bmdModePALp = 1885432944,
		// HD 1080
		bmdModeHD1080p2398 = 842231923,
		bmdModeHD1080p24 = 842297459,
		bmdModeHD1080p25 = 1215312437,
		bmdModeHD1080p2997 = 1215312441,
		bmdModeHD1080p30 = 1215312688,
		bmdModeHD1080p4795 = 1215312951,
		bmdModeHD1080p48 = 1215312952,
		bmdModeHD1080p50 = 1215313200,
		bmdModeHD1080p5994 = 1215313209,
		bmdModeHD1080p6000 = 1215313456,
		bmdModeHD1080p9590 = 1215314229,
		bmdModeHD1080p96 = 1215314230,
		bmdModeHD1080p100 = 1215312176,
		bmdModeHD1080p11988 = 1215312177,
		bmdModeHD1080p120 = 1215312178,
		bmdModeHD1080i50 = 1214854448,
		bmdModeHD1080i5994 = 1214854457,
		bmdModeHD1080i6000 = 1214854704,
		// HD 720
		bmdModeHD720p50 = 1752184112,
		bmdModeHD720p5994 = 1752184121,
		bmdModeHD720p60 = 1752184368,
		// 2K
		bmdMode2k2398 = 845886003,
		bmdMode2k24 = 845886004,
		bmdMode2k25 = 845886005,
		// 2K DCI
		bmdMode2kDCI2398 = 845427251,
		bmdMode2kDCI24 = 845427252,
		bmdMode2kDCI25 = 845427253,
		bmdMode2kDCI2997 = 845427257,
		bmdMode2kDCI30 = 845427504,
		bmdMode2kDCI4795 = 845427767,
		bmdMode2kDCI48 = 845427768,
		bmdMode2kDCI50 = 845428016,
		bmdMode2kDCI5994 = 845428025,
		bmdMode2kDCI60 = 845428272,
		bmdMode2kDCI9590 = 845429045,
		bmdMode2kDCI96 = 845429046,
		bmdMode2kDCI100 = 845426992,
		bmdMode2kDCI11988 = 845426993,
		bmdMode2kDCI120 = 845426994,
		// 4K UHD
		bmdMode4K2160p2398 = 879440435,
		bmdMode4K2160p24 = 879440436,
		bmdMode4K2160p25 = 879440437,
		bmdMode4K2160p2997 = 879440441,
		bmdMode4K2160p30 = 879440688,
		bmdMode4K2160p4795 = 879440951,
		bmdMode4K2160p48 = 879440952,
		bmdMode4K2160p50 = 879441200,
		bmdMode4K2160p5994 = 879441209,
		bmdMode4K2160p60 = 879441456,
		bmdMode4K2160p9590 = 879442229,
		bmdMode4K2160p96 = 879442230,
		bmdMode4K2160p100 = 879440176,
		bmdMode4K2160p11988 = 879440177,
		bmdMode4K2160p120 = 879440178,
		// 4K DCI
		bmdMode4kDCI2398 = 878981683,
		bmdMode4kDCI24 = 878981684,
		bmdMode4kDCI25 = 878981685,
		bmdMode4kDCI2997 = 878981689,
		bmdMode4kDCI30 = 878981936,
		bmdMode4kDCI4795 = 878982199,
		bmdMode4kDCI48 = 878982200,
		bmdMode4kDCI50 = 878982448,
		bmdMode4kDCI5994 = 878982457,
		bmdMode4kDCI60 = 878982704,
		bmdMode4kDCI9590 = 878983477,
		bmdMode4kDCI96 = 878983478,
		bmdMode4kDCI100 = 878981424,
		bmdMode4kDCI11988 = 878981425,
		bmdMode4kDCI120 = 878981426,
		// 8K UHD
		bmdMode8K4320p2398 = 946549299,
		bmdMode8K4320p24 = 946549300,
		bmdMode8K4320p25 = 946549301,
		bmdMode8K4320p2997 = 946549305,
		bmdMode8K4320p30 = 946549552,
		bmdMode8K4320p4795 = 946549815,
		bmdMode8K4320p48 = 946549816,
		bmdMode8K4320p50 = 946550064,
		bmdMode8K4320p5994 = 946550073,
		bmdMode8K4320p60 = 946550320,
		// 8K DCI
		bmdMode8kDCI2398 = 946090547,
		bmdMode8kDCI24 = 946090548,
		bmdMode8kDCI25 = 946090549,
		bmdMode8kDCI2997 = 946090553,
		bmdMode8kDCI30 = 946090800,
		bmdMode8kDCI4795 = 946091063,
		bmdMode8kDCI48 = 946091064,
		bmdMode8kDCI50 = 946091312,
		bmdMode8kDCI5994 = 946091321,
		bmdMode8kDCI60 = 946091568,
		// PC
		bmdMode640x480p60 = 1986486582,
		bmdMode800x600p60 = 1937139510,
		bmdMode1440x900p50 = 2004379445,
		bmdMode1440x900p60 = 2004379446,
		bmdMode1440x1080p50 = 1937270581,
		bmdMode1440x1080p60 = 1937270582,
		bmdMode1600x1200p50 = 1970825013,
		bmdMode1600x1200p60 = 1970825014,
		bmdMode1920x1200p50 = 2004187189,
		bmdMode1920x1200p60 = 2004187190,
		bmdMode1920x1440p50 = 825832501,
		bmdMode1920x1440p60 = 825832502,
		bmdMode2560x1440p50 = 2003920949,
		bmdMode2560x1440p60 = 2003920950,
		bmdMode2560x1600p50 = 2003925045,
		bmdMode2560x1600p60 = 2003925046,
		// Cintel RAW (input only)
		bmdModeCintelRAW = 1920426857,
		bmdModeCintelCompressedRAW = 1920426851,
		// Special
		bmdModeUnknown = 1769303659
	}
	/// <summary>
	/// '2vuy': UYVY 4:2:2, the only format the program captures.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDPixelFormat")]
	public enum _BMDPixelFormat
	{
		/// <summary>
		/// Frames requested in this format use 2 bytes per pixel, which is where the 3840-byte row
		/// of a 1920-wide frame comes from.
		/// </summary>
		bmdFormat8BitYUV = 846624121
	}
	/// <summary>
	/// Bit flags; Unspecified lets the driver pick the active input.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDVideoConnection")]
	public enum _BMDVideoConnection
	{
		bmdVideoConnectionUnspecified = 0
	}
	/// <summary>
	/// 'none': capture without hardware up/down conversion.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDVideoInputConversionMode")]
	public enum _BMDVideoInputConversionMode
	{
		/// <summary>
		/// Passed as conversionMode to DoesSupportVideoMode.
		/// </summary>
		bmdNoVideoInputConversion = 1852796517
	}
	/// <summary>
	/// Bit flags; Default asks for plain capture support.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDSupportedVideoModeFlags")]
	public enum _BMDSupportedVideoModeFlags
	{
		/// <summary>
		/// Passed as the flags argument of DoesSupportVideoMode.
		/// </summary>
		bmdSupportedVideoModeDefault = 0
	}
	/// <summary>
	/// Bit flags; format detection makes the driver call VideoInputFormatChanged.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDVideoInputFlags")]
	public enum _BMDVideoInputFlags
	{
		/// <summary>
		/// Passed as the flags argument of EnableVideoInput.
		/// </summary>
		bmdVideoInputEnableFormatDetection = 1
	}
	/// <summary>
	/// Bit flags passed to VideoInputFormatChanged; the program acts on bit 0 only.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDVideoInputFormatChangedEvents")]
	public enum _BMDVideoInputFormatChangedEvents
	{
		/// <summary>
		/// An events value of 5 means both display mode and colorspace changed. Code checks bit 0
		/// with (events &amp; 1) != 0 rather than testing for equality with 1.
		/// </summary>
		bmdVideoInputDisplayModeChanged = 1,
		bmdVideoInputFieldDominanceChanged = 2,
		bmdVideoInputColorspaceChanged = 4
	}
}
