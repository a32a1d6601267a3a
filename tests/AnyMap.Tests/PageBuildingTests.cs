/*
 * Tests how ResourceFile builds map.html and reads other resources. Placeholders are filled from
 * settings and the Android version. Linked styles and scripts are inlined, and images are embedded
 * as data URIs. Images, byte arrays and strings are read by name.
 */
using System;
using System.IO;
using Android.OS;
using Elverex.AnyMap;
using Xamarin.Forms;
using Xunit;

namespace AnyMap.Tests
{
    public class PageBuildingTests : AppTest
    {
        public PageBuildingTests(AppFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void ThePageIsBuiltWholeWithItsStylesScriptsAndImages()
        {
            // The scale is written into each scale value of the viewport meta tag.
            App.Settings.MapViewportScale = 1.25;

            var html = ResourceFile.GetHtmlContent("map.html");

            // A current Android version gives an empty variant.
            Assert.Contains("data-platform=\"android\" data-variant=\"\"", html);
            Assert.Contains("content=\"width=device-width, initial-scale=1.25, minimum-scale=1.25, maximum-scale=1.25, user-scalable=no\"", html);
            // Inlined blocks start on a new line with CRLF endings.
            Assert.Contains("<style>\r\nhtml, body, #map", html);
            Assert.Contains("<script>\r\n// Called by the app", html);
            Assert.Contains("function invokeFunction(name)", html);
            Assert.Contains("<input type=\"image\" src=\"data:image/png;base64,iVBORw0KGgo", html);
            Assert.Contains("id=\"location\"", html);
            Assert.DoesNotContain("/styles/", html);
            Assert.DoesNotContain("/scripts/", html);
            // No brace is left before the style block, so every placeholder in the head was
            // filled.
            Assert.DoesNotContain("{", html.Substring(0, html.IndexOf("<style>")));
        }

        [Fact]
        public void OldAndroidVersionsGetTheirVariant()
        {
            // API 18 is below 19, so it gets the pre19 variant.
            Build.VERSION.SdkInt = BuildVersionCodes.JellyBeanMr2;
            Assert.Contains("data-variant=\".android.pre19\"", ResourceFile.GetHtmlContent("map.html"));

            // The versions compare as numbers, so a one-digit version is older too.
            Build.VERSION.SdkInt = (BuildVersionCodes)9;
            Assert.Contains("data-variant=\".android.pre19\"", ResourceFile.GetHtmlContent("map.html"));
            // API 19 itself gets no variant.
            Build.VERSION.SdkInt = BuildVersionCodes.Kitkat;
            Assert.Contains("data-variant=\"\"", ResourceFile.GetHtmlContent("map.html"));
        }

        [Fact]
        public void ImagesAreReadByName()
        {
            // 0x89 is the first byte of the PNG file signature, showing the stream holds the
            // image.
            var source = Assert.IsType<StreamImageSource>(ResourceFile.ReadImageSource("icon-next.png"));
            using (var stream = source.Stream(System.Threading.CancellationToken.None).Result)
                Assert.Equal(0x89, stream.ReadByte());

            Assert.Equal(68, ResourceFile.ReadByteArray(Elverex.AnyMap.Common.ResourcePath.Images, "icon-previous.png").Length);
            // A missing resource throws ArgumentNullException rather than returning null or empty.
            Assert.Throws<ArgumentNullException>(() => ResourceFile.ReadString(Elverex.AnyMap.Common.ResourcePath.Pages, "missing.html"));
        }
    }
}
