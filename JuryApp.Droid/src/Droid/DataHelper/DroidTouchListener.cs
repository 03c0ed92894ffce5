/*
 * Keeps the parent view from stealing touches while a gesture runs on this view, so the view can
 * scroll inside a scrolling parent.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using System;

namespace JuryApp.Droid.DataHelper
{
    public class DroidTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        #region IOnTouchListener implementation

        public bool OnTouch(View v, MotionEvent e)
        {
            v.Parent?.RequestDisallowInterceptTouchEvent(true);
            // Gives interception back once both action values carry the Up bit.
            if ((e.Action & MotionEventActions.Up) != 0 && (e.ActionMasked & MotionEventActions.Up) != 0)
            {
                v.Parent?.RequestDisallowInterceptTouchEvent(false);
            }
            // Returning false leaves the event unconsumed, so the view still handles it.
            return false;
        }

        #endregion
    }
}
