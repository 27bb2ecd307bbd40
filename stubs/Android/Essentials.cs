// Stand-in for Xamarin.Essentials' Android calls, which the served netstandard build lacks.
using System;
using Android.Content.PM;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
        }

        /// <summary>Completes a permission request: here, prints each permission's result.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            for (int i = 0; i < permissions.Length; i++)
                Console.WriteLine($"Permission {permissions[i]}: {grantResults[i]}");
        }
    }
}
