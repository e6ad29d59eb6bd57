namespace MusicNote
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
			Xamarin.InAppBilling.Resource.String.library_name = 2130968576;
		}

		public class Attribute
		{
			public const int adSize = 2130771974;
			public const int adSizes = 2130771975;
			public const int adUnitId = 2130771976;
			public const int buttonSize = 2130771971;
			public const int circleCrop = 2130771970;
			public const int colorScheme = 2130771972;
			public const int imageAspectRatio = 2130771969;
			public const int imageAspectRatioAdjust = 2130771968;
			public const int scopeUris = 2130771973;

			static Attribute()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute()
			{
			}
		}

		public class Color
		{
			public const int common_google_signin_btn_text_dark = 2131099656;
			public const int common_google_signin_btn_text_dark_default = 2131099648;
			public const int common_google_signin_btn_text_dark_disabled = 2131099649;
			public const int common_google_signin_btn_text_dark_focused = 2131099650;
			public const int common_google_signin_btn_text_dark_pressed = 2131099651;
			public const int common_google_signin_btn_text_light = 2131099657;
			public const int common_google_signin_btn_text_light_default = 2131099652;
			public const int common_google_signin_btn_text_light_disabled = 2131099653;
			public const int common_google_signin_btn_text_light_focused = 2131099654;
			public const int common_google_signin_btn_text_light_pressed = 2131099655;

			static Color()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color()
			{
			}
		}

		public class Drawable
		{
			public const int common_full_open_on_phone = 2130837504;
			public const int common_google_signin_btn_icon_dark = 2130837505;
			public const int common_google_signin_btn_icon_dark_disabled = 2130837506;
			public const int common_google_signin_btn_icon_dark_focused = 2130837507;
			public const int common_google_signin_btn_icon_dark_normal = 2130837508;
			public const int common_google_signin_btn_icon_dark_pressed = 2130837509;
			public const int common_google_signin_btn_icon_light = 2130837510;
			public const int common_google_signin_btn_icon_light_disabled = 2130837511;
			public const int common_google_signin_btn_icon_light_focused = 2130837512;
			public const int common_google_signin_btn_icon_light_normal = 2130837513;
			public const int common_google_signin_btn_icon_light_pressed = 2130837514;
			public const int common_google_signin_btn_text_dark = 2130837515;
			public const int common_google_signin_btn_text_dark_disabled = 2130837516;
			public const int common_google_signin_btn_text_dark_focused = 2130837517;
			public const int common_google_signin_btn_text_dark_normal = 2130837518;
			public const int common_google_signin_btn_text_dark_pressed = 2130837519;
			public const int common_google_signin_btn_text_light = 2130837520;
			public const int common_google_signin_btn_text_light_disabled = 2130837521;
			public const int common_google_signin_btn_text_light_focused = 2130837522;
			public const int common_google_signin_btn_text_light_normal = 2130837523;
			public const int common_google_signin_btn_text_light_pressed = 2130837524;
			public const int Icon = 2130837525;

			static Drawable()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		public class Id
		{
			public const int AllView = 2131230729;
			public const int adjust_height = 2131230720;
			public const int adjust_width = 2131230721;
			public const int auto = 2131230726;
			public const int dark = 2131230727;
			public const int icon_only = 2131230723;
			public const int light = 2131230728;
			public const int none = 2131230722;
			public const int standard = 2131230724;
			public const int wide = 2131230725;

			static Id()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id()
			{
			}
		}

		public class Integer
		{
			public const int google_play_services_version = 2131034112;

			static Integer()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Integer()
			{
			}
		}

		public class Layout
		{
			public const int Main = 2130903040;

			static Layout()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}
		}

		public class String
		{
			public const int ApplicationName = 2130968605;
			public const int Hello = 2130968604;
			public const int accept = 2130968594;
			public const int common_google_play_services_enable_button = 2130968578;
			public const int common_google_play_services_enable_text = 2130968579;
			public const int common_google_play_services_enable_title = 2130968580;
			public const int common_google_play_services_install_button = 2130968581;
			public const int common_google_play_services_install_text = 2130968582;
			public const int common_google_play_services_install_title = 2130968583;
			public const int common_google_play_services_notification_ticker = 2130968584;
			public const int common_google_play_services_unknown_issue = 2130968577;
			public const int common_google_play_services_unsupported_text = 2130968585;
			public const int common_google_play_services_update_button = 2130968586;
			public const int common_google_play_services_update_text = 2130968587;
			public const int common_google_play_services_update_title = 2130968588;
			public const int common_google_play_services_updating_text = 2130968589;
			public const int common_google_play_services_wear_update_text = 2130968590;
			public const int common_open_on_phone = 2130968591;
			public const int common_signin_button_text = 2130968592;
			public const int common_signin_button_text_long = 2130968593;
			public const int create_calendar_message = 2130968595;
			public const int create_calendar_title = 2130968596;
			public const int debug_menu_ad_information = 2130968597;
			public const int debug_menu_creative_preview = 2130968598;
			public const int debug_menu_title = 2130968599;
			public const int debug_menu_troubleshooting = 2130968600;
			public const int decline = 2130968601;
			public const int library_name = 2130968576;
			public const int publicKey = 2130968607;
			public const int store_picture_message = 2130968602;
			public const int store_picture_title = 2130968603;
			public const int test_banner_ad_unit_id = 2130968606;

			static String()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}
		}

		public class Style
		{
			public const int Theme_IAPTheme = 2131165184;
			public const int cm_interstital = 2131165185;

			static Style()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style()
			{
			}
		}

		public class Styleable
		{
			public static int[] AdsAttrs = new int[] { 2130771974, 2130771975, 2130771976 };
			public const int AdsAttrs_adSize = 0;
			public const int AdsAttrs_adSizes = 1;
			public const int AdsAttrs_adUnitId = 2;
			public static int[] LoadingImageView = new int[] { 2130771968, 2130771969, 2130771970 };
			public const int LoadingImageView_circleCrop = 2;
			public const int LoadingImageView_imageAspectRatio = 1;
			public const int LoadingImageView_imageAspectRatioAdjust = 0;
			public static int[] SignInButton = new int[] { 2130771971, 2130771972, 2130771973 };
			public const int SignInButton_buttonSize = 0;
			public const int SignInButton_colorScheme = 1;
			public const int SignInButton_scopeUris = 2;

			static Styleable()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Styleable()
			{
			}
		}
	}
}
