/*
 * Checks the licensing binding's policies: StrictPolicy, and ServerManagedPolicy even after a
 * Licensed response, both refuse access, and a Policy created on the Java side is wrapped in the
 * binding's invoker, which refuses too.
 */
using System;
using Android.Runtime;
using Com.Google.Android.Vending.Licensing;
using Xunit;

namespace AnyMap.Tests
{
    public class LicensingTests
    {
        /// <summary>
        /// Returns every value unchanged, so ServerManagedPolicy can be built without a real key.
        /// </summary>
        private class Obfuscator : Java.Lang.Object, IObfuscator
        {
            public string Obfuscate(string original, string key) => original;
            public string Unobfuscate(string obfuscated, string key) => obfuscated;
        }

        [Fact]
        public void APolicyAskedThroughTheBindingIsRefused()
        {
            var policy = new StrictPolicy();

            // A non-zero handle shows a Java peer was created for the managed policy.
            Assert.NotEqual(IntPtr.Zero, policy.Handle);
            Assert.False(policy.AllowAccess("com.example.maps"));
            // Looking up the handle returns the same managed instance, not a new wrapper.
            Assert.Same(policy, Java.Lang.Object.GetObject<StrictPolicy>(policy.Handle, JniHandleOwnership.DoNotTransfer));
        }

        [Fact]
        public void NoPolicyOfTheBindingGrantsAccess()
        {
            var serverManaged = new ServerManagedPolicy(new Android.App.Activity(), new Obfuscator());
            // A Licensed response with no extra data still grants nothing and sets no validity
            // time.
            serverManaged.ProcessServerResponse(Policy.Licensed, null);
            Assert.False(serverManaged.AllowAccess("com.example.maps"));
            Assert.Equal(0, serverManaged.ValidityTimestamp);

            // A policy made on the Java side is reached through the binding's invoker.
            var javaPolicy = JNIEnv.StartCreateInstance(JNIEnv.FindClass("com/google/android/vending/licensing/Policy"), IntPtr.Zero);
            // The invoker wraps the Java object so the interface calls reach it.
            var invoked = Java.Lang.Object.GetObject<IPolicy>(javaPolicy, JniHandleOwnership.DoNotTransfer);
            Assert.Equal("IPolicyInvoker", invoked.GetType().Name);
            Assert.False(invoked.AllowAccess("com.example.maps"));
        }
    }
}
