// Stand-in for the Android types that MainActivity and the platform classes use. There is no
// Android here: the activity's life cycle is driven by the host (Host.cs).
using System;

namespace Java.Lang
{
    public class Object
    {
        public Class Class => new Class();
    }

    public class Class { }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();

        public void PutBoolean(string key, bool value) => values[key] = value;
    }
}

namespace Android.Content
{
    public class Intent { }

    public class Context
    {
        public Res.Resources Resources { get; } = new Res.Resources();
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
    }
}

namespace Android.Util
{
    /// <summary>A phone screen of 1080 x 1920 pixels at 2.625 pixels a dp.</summary>
    public class DisplayMetrics
    {
        public int WidthPixels { get; } = 1080;
        public int HeightPixels { get; } = 1920;
        public float Density { get; } = 2.625f;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum ScreenOrientation { Unspecified = -1 }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Views
{
    /// <summary>MainActivity imports this namespace; nothing in it is called.</summary>
    public class View { }
}

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Content.Context
    {
        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Content.Intent data) { }

        /// <summary>What Android does when it starts the activity.</summary>
        internal void Create(OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);

        /// <summary>Finishes this activity and those under it in its task: the game closes.</summary>
        public void FinishAffinity() => AndroidHost.Launcher.Current.Finish();
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>Prints "TOAST: text".</summary>
    public class Toast
    {
        readonly string text;

        Toast(string text) => this.text = text;

        public static Toast MakeText(Content.Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => AndroidHost.Launcher.Print("TOAST: " + text);
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Android.App.Activity Activity { get; set; }
    }
}

namespace Plugin.InAppBilling
{
    /// <summary>The Android half of the billing plugin: no store sends results here.</summary>
    public static class InAppBillingImplementation
    {
        public static void HandleActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data) { }
    }
}
