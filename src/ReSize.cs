using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace Screener
{
    public class ReSize
    {
        private static int InitWinWidth;
        private static int InitWinHeight;
        static int CurrentWindowWidth;
        static int CurrentWindowHeight;
        System.Collections.Specialized.ListDictionary MyList = new System.Collections.Specialized.ListDictionary();
        // Track the change in window size with these
        static float hRatio;
        static float vRatio;

        public ReSize()
        {}

        public void FixMainSizes(Form myForm)
        {
            int h = myForm.Height;
            int w = myForm.Width;
            // The form never stays smaller than its initial size. It is snapped back, and its
            // controls are only repositioned when the size is accepted.
            if (SetMainSizeNew(h, w)) 
            {
                // The form isn't able to be resized smaller. Sets Size relative to original size
                ResizeMain(myForm);
              }
            else
            {
                // Form is not within Min extents, allow new size to happen
                // Resize all controls on this form according to the current window size
                Control myControl = null;
                foreach (Control control in myForm.Controls)
                {
                    myControl = control;
                    IntPtr hwnd = myControl.Handle;
                    ResizeControl(hwnd, myControl);
                    if (myControl.HasChildren)
                    {
                        foreach (Control childControl in myControl.Controls)
                        {
                            hwnd = childControl.Handle;
                            ResizeControl(hwnd, myControl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Must be called with the form's starting size before any resizing, because every ratio
        /// divides by these values.
        /// </summary>
        public void SetMainSize(int h, int w)
        {
            InitWinWidth = w; // captures the inital window size
            InitWinHeight = h;
        }

        public void ResizeMain(Form myForm)
        {
            myForm.Height = CurrentWindowHeight;
            myForm.Width = CurrentWindowWidth;
        }

        /// <summary>
        /// Updates the current size and both ratios, clamping each dimension to at least its
        /// initial value. Returns true when a clamp happened.
        /// </summary>
        public bool SetMainSizeNew(int h, int w)
        {
            bool clamped = false;
            CurrentWindowWidth = w;
            CurrentWindowHeight = h;
            // this will force resize back to Original size
            if (w < InitWinWidth)
            {
                CurrentWindowWidth = InitWinWidth;
                clamped = true;
            }
            if (h < InitWinHeight)
            {
                CurrentWindowHeight = InitWinHeight;
                clamped = true;
            }
            // The ratios are relative to the initial size. For example, 1000 / 800 gives 1.25. If
            // InitWinWidth is still 0, the float division gives infinity instead of throwing.
            hRatio = (float)CurrentWindowWidth / (float)InitWinWidth;
            vRatio = (float)CurrentWindowHeight / (float)InitWinHeight;
            return clamped;
        }

        /// <summary>
        /// Records the Size, which SetWindowPos sets back, along with the Location, as the
        /// reference size for later scaling.
        /// </summary>
        public void AddControl(Control me, int type) 
        {
            //  Store the following items in MyList 
            //Control Type - 0=Nothing, 1=Anchor Left, 2=Anchor Right, 3=Anchor Top Left, 4=Nothing and Different aspect then controls original state

            // height|width|x|y|type|name of control pasted together as a string
            
            string sItemStr = Convert.ToString(me.Size.Height) + "|"+ Convert.ToString(me.Size.Width) + "|"+
                                Convert.ToString(me.Location.X) + "|" +Convert.ToString(me.Location.Y) + "|" + 
                                Convert.ToString(type) + "|" + me.Name;
           // The handle is the key, and ListDictionary.Add throws ArgumentException if the same
           // control is registered twice. Reading Handle forces the window handle to be created.
           MyList.Add(me.Handle, sItemStr);
        }

        public void ResizeControl(IntPtr hwnd, Control myControl)
        {
            // Controls that were never passed to AddControl are left alone.
            if (!MyList.Contains(hwnd))
                return;

            string controlStr;
            string[] controls;
            controlStr = Convert.ToString( MyList[hwnd]); // The delimited control properties saved

            if (controlStr == null)
                return;

            controls = controlStr.Split('|');

            // A Location may be negative, such as "-5".
            int InitHeight = (int)Convert.ToUInt32(controls[0]);
            int InitWidth = (int)Convert.ToUInt32(controls[1]);
            int InitX = Convert.ToInt32(controls[2]);
            int InitY = Convert.ToInt32(controls[3]);
            int type = (int)Convert.ToUInt32(controls[4]);

            // Any type outside 0 to 4 leaves the control where it is.
            switch (type)
            {
                case 0: //This is a normal control, just size it to the current rate
                    SizeCtrlAuto(hwnd, myControl, InitHeight, InitWidth, InitX, InitY, false);
                    break;
                case 1: //This control is to be anchored to the left of the screen
                    AnchorLeft(hwnd, InitHeight, InitWidth, InitX, InitY);
                    break;
                case 2: //This control is anchored to the right side of the screen
                    AnchorRight(hwnd, InitHeight, InitWidth, InitX, InitY);
                    break;
                case 3: //This control is anchored to the Top Left of the Screen
                    AnchorTopLeft(hwnd, InitHeight, InitWidth, InitX, InitY);
                    break;
                
                case 4: //This control has been modified to accommodate a different aspect...
                    // With the aspect flag set, width and height stay as recorded and only the
                    // position scales.
                    SizeCtrlAuto(hwnd, myControl, InitHeight, InitWidth, InitX, InitY,true);
                    break;
            }
        }

        private void AdjustCtrlSize(ref int w, ref int h)
        {
            // The casts truncate, so a width of 101 at a ratio of 1.25 becomes 126, not 126.25.
            float nw = w * hRatio;
            float nh = h * vRatio;
            w = (int)nw;
            h = (int)nh;
        }
        private void SizeCtrlAuto(IntPtr hwnd, Control myControl, int h, int w, int x, int y, bool UseControlAspect)
        {
            // Normal control, haven't requested to keep the same size row/col
            if (UseControlAspect == false)
            {
                AdjustCtrlSize(ref w, ref h);
            }
            x = x * CurrentWindowWidth;
            y = y * CurrentWindowHeight;
            // Integer division runs before the float conversion, so the fraction is dropped. For
            // example, with InitWinWidth 800 and CurrentWindowWidth 1000, x 201 becomes 201000 /
            // 800 = 251. SetMainSize must have stored a nonzero initial size first, or this throws
            // DivideByZeroException.
            float newX = x / InitWinWidth;
            float newY = y / InitWinHeight;
            x = (int)newX;
            y = (int)newY;
                     
            Misc.SetWindowPos(hwnd, IntPtr.Zero, x, y, w, h, (uint)Misc.SetWindowPosFlags.IgnoreZOrder);
        }

        private void AnchorLeft(IntPtr hwnd, int h, int w, int x, int y)
        {
            AdjustCtrlSize(ref w, ref h);
            y = y * CurrentWindowHeight;
            // Only the vertical position scales. x keeps its original left offset.
            y = (int)(float)(y / InitWinHeight);
            Misc.SetWindowPos(hwnd, IntPtr.Zero, x, y, w, h, (uint)Misc.SetWindowPosFlags.IgnoreZOrder);
        }

        private void AnchorRight(IntPtr hwnd, int h, int w, int x, int y)
        {
            // Calculate the right side anchor to ther left side of the current window
            int XOffset = InitWinWidth - (x + w);
            x = CurrentWindowWidth - w;
            AdjustCtrlSize(ref w, ref h);
            y = y * CurrentWindowHeight;
            y = (int)(float)(y / InitWinHeight);
            // Redetermine X as the window changes shape
            x = CurrentWindowWidth - w - XOffset;
            Misc.SetWindowPos(hwnd, IntPtr.Zero, x, y, w, h, (uint)Misc.SetWindowPosFlags.IgnoreZOrder);
        }

        /// <summary>
        /// Only the size scales. The original x and y are reused, so the top-left corner stays
        /// fixed.
        /// </summary>
        private void AnchorTopLeft(IntPtr hwnd, int h, int w, int x, int y)
        {
            AdjustCtrlSize(ref w, ref h);
            Misc.SetWindowPos(hwnd, IntPtr.Zero, x, y, w, h, (uint)Misc.SetWindowPosFlags.IgnoreZOrder);
        }
    }
}
