// The resource ids, as the Android build generates them from Resources/ (aapt).
namespace Oblatix.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int xxxhdpi96 = 2130837504;
        }

        public partial class Id
        {
            public const int sliding_tabs = 2131034112;
            public const int toolbar = 2131034113;
        }

        public partial class Layout
        {
            public const int Tabbar = 2130903040;
            public const int Toolbar = 2130903041;
        }

        public partial class Style
        {
            public const int MainTheme = 2130968576;
        }
    }
}
