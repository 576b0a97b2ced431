/*
 * Discovers NDI sources on the network and keeps them in a shared static list. InitFind creates
 * one native find instance and replaces any earlier one, and ShutDownNdi destroys it. GetSources
 * refills SourceList from that instance, creating the instance when none exists. GetSourceIndex
 * looks a name up in the cached list and refreshes the list when the name is missing.
 * SetTallyIndicators separately pushes program and preview tally state to a receiver it is given.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NewTek;
using System.Web.Script.Serialization;

namespace Screener
{
    public static class NDISources
    {
        /// <summary>
        /// Cleared and refilled by each GetSources call, so an index from GetSourceIndex is valid
        /// only until the next refresh.
        /// </summary>
        public static List<NDIlib.source_t> SourceList = new List<NDIlib.source_t>();
        /// <summary>
        /// Group filter for discovery; when empty, no group pointer is passed to the find instance.
        /// </summary>
        public static string NdiGroups = "";
        /// <summary>
        /// Native find handle. IntPtr.Zero means no instance exists, and GetSources takes that as
        /// the cue to call InitFind.
        /// </summary>
        private static IntPtr _findInstancePtr = IntPtr.Zero;
        
        public static void InitFind()
        {

            // NDI find
            IntPtr p_groups = IntPtr.Zero;
            if (!string.IsNullOrEmpty(NdiGroups))
            {
                // Both UTF-8 copies are only needed while find_create_v2 runs, so they are freed
                // right after it.
                p_groups = Misc.StringToUtf8(NdiGroups);
            }

            IntPtr p_extra_ips = Misc.StringToUtf8("127.0.0.1");


            // Create an NDI find instance
            NDIlib.find_create_t findSettings = new NDIlib.find_create_t
            {
                p_groups = p_groups,
                show_local_sources = true,
                p_extra_ips = p_extra_ips
            };
            // Any previous instance is destroyed first, so repeated calls do not leave an old
            // native handle behind.
            if (_findInstancePtr != System.IntPtr.Zero)
            {
                NDIlib.find_destroy(_findInstancePtr);
            }
            _findInstancePtr = IntPtr.Zero;
            _findInstancePtr = NDIlib.find_create_v2(ref findSettings);

            if (p_groups != IntPtr.Zero) 
            { 
                Marshal.FreeHGlobal(p_groups); 
            }
            if (p_extra_ips != IntPtr.Zero) 
            { 
                Marshal.FreeHGlobal(p_extra_ips); 
            }
        }


        public static void ShutDownNdi()
        {
            if (_findInstancePtr != System.IntPtr.Zero)
            {
                NDIlib.find_destroy(_findInstancePtr);
            }
            _findInstancePtr = IntPtr.Zero;
        }

        // This only returns NDI Sources that were found on the network
        private static int FindSourceInList(string SourceName)
        {
            // Linear scan comparing decoded names exactly and case-sensitively; it returns the
            // first match, or -1.
            for (int i = 0; i < SourceList.Count; i++)
            {
                if (Misc.Utf82String(SourceList[i].p_ndi_name, 0) == SourceName)
                {
                    return i;
                }
            }
            return -1;
        }
        public static int GetSourceIndex(string SourceName)
        {
            if (SourceList.Count > 0)
            {
                int ix = FindSourceInList(SourceName);
                if (ix > -1)
                {
                    return ix;
                }
            }
            // The name is not in the cached list, so the list is refreshed once. If discovery has
            // found nothing yet, it waits 100 ms and tries once more before giving up with -1.
            GetSources();
            if (SourceList.Count == 0) 
            { 
                System.Threading.Thread.Sleep(100);
                GetSources();
            }
            if (SourceList.Count == 0)
            {
                return -1;
            }
            else
            {
                return FindSourceInList(SourceName);
            }
             
        }

        public static void GetSources()
        {

            uint SourceListCount = 0;
            SourceList.Clear();
            if (_findInstancePtr == System.IntPtr.Zero)
            {
                InitFind();
                if (_findInstancePtr == System.IntPtr.Zero)
                {
                    return;
                }
                // A freshly created find instance gets 200 ms to hear announcements before the
                // first query.
                System.Threading.Thread.Sleep(200);
            }

            // The returned pointer is an array of SourceListCount source_t structs laid out back
            // to back. The loop reads it by stepping sizeof(source_t) bytes per entry.
            IntPtr sourcePtr = NDIlib.find_get_current_sources(_findInstancePtr, ref SourceListCount);

            if (SourceListCount == 0)
            {
                return;
            }
                

            int sourceSizeInBytes = Marshal.SizeOf(typeof(NDIlib.source_t));
            for (int i = 0; i < SourceListCount; i++)
            {
                NDIlib.source_t src = (NDIlib.source_t)Marshal.PtrToStructure(IntPtr.Add(sourcePtr, i * sourceSizeInBytes), typeof(NDIlib.source_t));
                // Any source whose name contains "(Remote Connection 1)" is left out of the list.
                if (!Misc.Utf82String(src.p_ndi_name, 0).Contains("(Remote Connection 1)")) { SourceList.Add(src); }
            }
        }

        

        public static void SetTallyIndicators(IntPtr recvInstancePtr, bool onProgram, bool onPreview)
        {
            // With no receiver there is nothing to tag, so the call does nothing.
            if (recvInstancePtr == System.IntPtr.Zero)
            { 
                return;
            }
            NDIlib.tally_t state = new NDIlib.tally_t();
            state.on_program = onProgram;
            state.on_preview = onPreview;
            NDIlib.recv_set_tally(recvInstancePtr, ref state);
        }
    }
}
