#pragma warning disable 1591

namespace cyriLia.Certificati.Droid
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		public static void UpdateIdValues()
		{
			global::Mono.Data.Sqlcipher.Resource.String.library_name = global::cyriLia.Certificati.Droid.Resource.String.library_name;
		}

		public class Animation
		{
			
			// aapt resource value: 0x7f0b0000
			public const int avanti_slide_in = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int avanti_slide_out = 2131427329;
			
			// aapt resource value: 0x7f0b0002
			public const int indietro_slide_in = 2131427330;
			
			// aapt resource value: 0x7f0b0003
			public const int indietro_slide_out = 2131427331;
			
			// aapt resource value: 0x7f0b0004
			public const int slide_in_left = 2131427332;
			
			// aapt resource value: 0x7f0b0005
			public const int slide_in_right = 2131427333;
			
			// aapt resource value: 0x7f0b0006
			public const int slide_out_left = 2131427334;
			
			// aapt resource value: 0x7f0b0007
			public const int slide_out_right = 2131427335;
			
			static Animation()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation()
			{
			}
		}
		
		public class Animator
		{
			
			// aapt resource value: 0x7f040000
			public const int left_view_enter = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int left_view_exit = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int right_view_enter = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int right_view_exit = 2130968579;
			
			static Animator()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animator()
			{
			}
		}
		
		public class Attribute
		{
			
			// aapt resource value: 0x7f010005
			public const int FontName = 2130771973;
			
			// aapt resource value: 0x7f010004
			public const int Readonly = 2130771972;
			
			// aapt resource value: 0x7f010000
			public const int TitleText = 2130771968;
			
			// aapt resource value: 0x7f010003
			public const int ValueHint = 2130771971;
			
			// aapt resource value: 0x7f010001
			public const int ValueText = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int ValueType = 2130771970;
			
			// aapt resource value: 0x7f010006
			public const int divider = 2130771974;
			
			// aapt resource value: 0x7f01000b
			public const int hint = 2130771979;
			
			// aapt resource value: 0x7f01000a
			public const int tabLayout = 2130771978;
			
			// aapt resource value: 0x7f010007
			public const int tabStripEnabled = 2130771975;
			
			// aapt resource value: 0x7f010008
			public const int tabStripLeft = 2130771976;
			
			// aapt resource value: 0x7f010009
			public const int tabStripRight = 2130771977;
			
			// aapt resource value: 0x7f01000c
			public const int title = 2130771980;
			
			// aapt resource value: 0x7f01000d
			public const int value = 2130771981;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Color
		{
			
			// aapt resource value: 0x7f060009
			public const int accent_1 = 2131099657;
			
			// aapt resource value: 0x7f060001
			public const int actionbar_background = 2131099649;
			
			// aapt resource value: 0x7f060000
			public const int actionbar_text = 2131099648;
			
			// aapt resource value: 0x7f06000d
			public const int all_track_color = 2131099661;
			
			// aapt resource value: 0x7f06000b
			public const int background_1 = 2131099659;
			
			// aapt resource value: 0x7f06001c
			public const int background_floating_material_dark = 2131099676;
			
			// aapt resource value: 0x7f06001d
			public const int background_floating_material_light = 2131099677;
			
			// aapt resource value: 0x7f06000e
			public const int block_column_1 = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public const int block_column_2 = 2131099663;
			
			// aapt resource value: 0x7f060010
			public const int block_column_3 = 2131099664;
			
			// aapt resource value: 0x7f060004
			public const int body_text_1 = 2131099652;
			
			// aapt resource value: 0x7f060007
			public const int body_text_1_inverse = 2131099655;
			
			// aapt resource value: 0x7f060005
			public const int body_text_2 = 2131099653;
			
			// aapt resource value: 0x7f060008
			public const int body_text_2_inverse = 2131099656;
			
			// aapt resource value: 0x7f060006
			public const int body_text_disabled = 2131099654;
			
			// aapt resource value: 0x7f060014
			public const int button_normal_background = 2131099668;
			
			// aapt resource value: 0x7f060002
			public const int button_plain_text = 2131099650;
			
			// aapt resource value: 0x7f060015
			public const int button_selection_background = 2131099669;
			
			// aapt resource value: 0x7f060016
			public const int button_transparent_normal_background = 2131099670;
			
			// aapt resource value: 0x7f060017
			public const int button_transparent_selection_background = 2131099671;
			
			// aapt resource value: 0x7f06000a
			public const int hyperlink = 2131099658;
			
			// aapt resource value: 0x7f060003
			public const int label_highlighted = 2131099651;
			
			// aapt resource value: 0x7f060012
			public const int light_gray = 2131099666;
			
			// aapt resource value: 0x7f060011
			public const int light_green = 2131099665;
			
			// aapt resource value: 0x7f06001e
			public const int material_blue_500 = 2131099678;
			
			// aapt resource value: 0x7f06001f
			public const int material_blue_grey_800 = 2131099679;
			
			// aapt resource value: 0x7f060020
			public const int material_blue_grey_950 = 2131099680;
			
			// aapt resource value: 0x7f060021
			public const int material_lime_500 = 2131099681;
			
			// aapt resource value: 0x7f060022
			public const int material_orange_500 = 2131099682;
			
			// aapt resource value: 0x7f060023
			public const int material_red_500 = 2131099683;
			
			// aapt resource value: 0x7f060018
			public const int refresh_bar_0 = 2131099672;
			
			// aapt resource value: 0x7f060019
			public const int refresh_bar_1 = 2131099673;
			
			// aapt resource value: 0x7f06001a
			public const int refresh_bar_2 = 2131099674;
			
			// aapt resource value: 0x7f06001b
			public const int refresh_bar_3 = 2131099675;
			
			// aapt resource value: 0x7f060013
			public const int section_group_background = 2131099667;
			
			// aapt resource value: 0x7f06000c
			public const int whats_on_separator = 2131099660;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public class Dimension
		{
			
			// aapt resource value: 0x7f070001
			public const int control_button_next_padding = 2131165185;
			
			// aapt resource value: 0x7f070002
			public const int control_button_next_right_padding = 2131165186;
			
			// aapt resource value: 0x7f070007
			public const int tab_host_default_height = 2131165191;
			
			// aapt resource value: 0x7f070005
			public const int text_size_large = 2131165189;
			
			// aapt resource value: 0x7f070004
			public const int text_size_medium = 2131165188;
			
			// aapt resource value: 0x7f070003
			public const int text_size_small = 2131165187;
			
			// aapt resource value: 0x7f070006
			public const int text_size_xlarge = 2131165190;
			
			// aapt resource value: 0x7f070000
			public const int whats_on_height = 2131165184;
			
			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f02005e
			public const int ab_icon = 2130837598;
			
			// aapt resource value: 0x7f020000
			public const int apptheme_edit_text_holo_light = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int apptheme_fastscroll_thumb_default_holo = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int apptheme_fastscroll_thumb_holo = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int apptheme_fastscroll_thumb_pressed_holo = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int apptheme_progress_bg_holo_light = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int apptheme_progress_horizontal_holo_light = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int apptheme_progress_indeterminate_horizontal_holo_light = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int apptheme_progress_primary_holo_light = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int apptheme_progress_secondary_holo_light = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int apptheme_progressbar_indeterminate_holo1 = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int apptheme_progressbar_indeterminate_holo2 = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int apptheme_progressbar_indeterminate_holo3 = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int apptheme_progressbar_indeterminate_holo4 = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int apptheme_progressbar_indeterminate_holo5 = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int apptheme_progressbar_indeterminate_holo6 = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int apptheme_progressbar_indeterminate_holo7 = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int apptheme_progressbar_indeterminate_holo8 = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int apptheme_tab_indicator_holo = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int apptheme_tab_selected_focused_holo = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int apptheme_tab_selected_holo = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int apptheme_tab_selected_pressed_holo = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int apptheme_tab_unselected_focused_holo = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int apptheme_tab_unselected_holo = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int apptheme_tab_unselected_pressed_holo = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int apptheme_textfield_activated_holo_light = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int apptheme_textfield_default_holo_light = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int apptheme_textfield_disabled_focused_holo_light = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int apptheme_textfield_disabled_holo_light = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int apptheme_textfield_focused_holo_light = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int bgcheckbox = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int bgtoggle = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int box = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int btn_cab_done_default_cyriliacertificati = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int btn_cab_done_cyriliacertificati = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int btn_cab_done_focused_cyriliacertificati = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int btn_cab_done_pressed_cyriliacertificati = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int cab_background_bottom_cyriliacertificati = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int cab_background_top_cyriliacertificati = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int casacade_android = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int checkbox = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int checkbox_checked = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int cloud_icon = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int cloud_logo = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int cloud_navigationbar = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int control_button = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int control_button_next = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int control_button_next_default = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int control_button_next_pressed = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int control_button_normal = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int control_button_pressed = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int control_button_transparent = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int control_button_transparent_normal = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int control_button_transparent_pressed = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int control_lineardetailblock = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int control_listview_background = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int control_listview_textColor = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int control_tableview = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int control_titlevalueblock = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int control_toggletoswitch = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int donna = 2130837563;
			
			// aapt resource value: 0x7f020064
			public const int ic_action_discard = 2130837604;
			
			// aapt resource value: 0x7f02003c
			public const int ic_action_edit = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int ic_action_list = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int ic_action_new = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int ic_action_new_event = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int ic_action_overflow = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int ic_action_previous_item = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int ic_action_refresh = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int ic_action_send_now = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int ic_action_settings = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int ic_menu_compose = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int ic_menu_preferences = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int ic_menu_send = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int ic_navigation_accept = 2130837576;
			
			// aapt resource value: 0x7f020060
			public const int icon_carto = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int icon_carto_grigio = 2130837601;
			
			// aapt resource value: 0x7f020049
			public const int m_action_create = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int m_action_send = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int m_action_sync = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int Male = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int off = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int on = 2130837582;
			
			// aapt resource value: 0x7f020062
			public const int patientfemale = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int patientmale = 2130837603;
			
			// aapt resource value: 0x7f02004f
			public const int radio_off = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int radio_on = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int splash = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int switch_off = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int switch_off_off_db = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int switch_on = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int switch_on_on_db = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int tab_indicator_ab_cyriliacertificati = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int tab_selected_cyriliacertificati = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int tab_selected_focused_cyriliacertificati = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int tab_selected_pressed_cyriliacertificati = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int tab_unselected_cyriliacertificati = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int tab_unselected_focused_cyriliacertificati = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int tab_unselected_pressed_cyriliacertificati = 2130837596;
			
			// aapt resource value: 0x7f02005f
			public const int titlehisalute = 2130837599;
			
			// aapt resource value: 0x7f02005d
			public const int uomo = 2130837597;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			
			// aapt resource value: 0x7f0a0003
			public const int AccessCodeTitle = 2131361795;
			
			// aapt resource value: 0x7f0a0004
			public const int AccessCodeUnlockText = 2131361796;
			
			// aapt resource value: 0x7f0a008a
			public const int ActivateButton = 2131361930;
			
			// aapt resource value: 0x7f0a000b
			public const int ActivationCodeBlock = 2131361803;
			
			// aapt resource value: 0x7f0a000a
			public const int ActivationCodeBox = 2131361802;
			
			// aapt resource value: 0x7f0a003c
			public const int AddressLabel = 2131361852;
			
			// aapt resource value: 0x7f0a0039
			public const int AddressSection = 2131361849;
			
			// aapt resource value: 0x7f0a003a
			public const int AddressTitleLabel = 2131361850;
			
			// aapt resource value: 0x7f0a0006
			public const int AslListView = 2131361798;
			
			// aapt resource value: 0x7f0a0074
			public const int AttivaButton = 2131361908;
			
			// aapt resource value: 0x7f0a000e
			public const int AuthorizationCompleteButton = 2131361806;
			
			// aapt resource value: 0x7f0a0008
			public const int AuthorizationPasswordBlock = 2131361800;
			
			// aapt resource value: 0x7f0a0009
			public const int AuthorizationPincodeBlock = 2131361801;
			
			// aapt resource value: 0x7f0a0007
			public const int AuthorizationUsernameBlock = 2131361799;
			
			// aapt resource value: 0x7f0a008b
			public const int Button = 2131361931;
			
			// aapt resource value: 0x7f0a008c
			public const int ButtonCompile = 2131361932;
			
			// aapt resource value: 0x7f0a001d
			public const int CityListView = 2131361821;
			
			// aapt resource value: 0x7f0a001c
			public const int CitySearchView = 2131361820;
			
			// aapt resource value: 0x7f0a0073
			public const int CompilaButton = 2131361907;
			
			// aapt resource value: 0x7f0a0056
			public const int CompletaAccessCodeButton = 2131361878;
			
			// aapt resource value: 0x7f0a008d
			public const int Description = 2131361933;
			
			// aapt resource value: 0x7f0a001a
			public const int DiagnosisEditView = 2131361818;
			
			// aapt resource value: 0x7f0a0019
			public const int DiagnosisTextView = 2131361817;
			
			// aapt resource value: 0x7f0a0048
			public const int DisplaySentSicknessNotesButton = 2131361864;
			
			// aapt resource value: 0x7f0a008e
			public const int DisplaySicknessNotesButton = 2131361934;
			
			// aapt resource value: 0x7f0a0028
			public const int EditPatientComuneButton = 2131361832;
			
			// aapt resource value: 0x7f0a002e
			public const int EditPatientComuneReperibilitaButton = 2131361838;
			
			// aapt resource value: 0x7f0a0043
			public const int EmailLabel = 2131361859;
			
			// aapt resource value: 0x7f0a0041
			public const int EmailSection = 2131361857;
			
			// aapt resource value: 0x7f0a0042
			public const int EmailTitleLabel = 2131361858;
			
			// aapt resource value: 0x7f0a0012
			public const int EndDateBlock = 2131361810;
			
			// aapt resource value: 0x7f0a0044
			public const int ExemptionSection = 2131361860;
			
			// aapt resource value: 0x7f0a0046
			public const int ExemptionSectionContainer = 2131361862;
			
			// aapt resource value: 0x7f0a0045
			public const int ExemptionTitleLabel = 2131361861;
			
			// aapt resource value: 0x7f0a008f
			public const int Image = 2131361935;
			
			// aapt resource value: 0x7f0a0031
			public const int ImageButton1 = 2131361841;
			
			// aapt resource value: 0x7f0a0017
			public const int IncentivesBlock = 2131361815;
			
			// aapt resource value: 0x7f0a003d
			public const int IndirizzoButtonDetail = 2131361853;
			
			// aapt resource value: 0x7f0a0066
			public const int InfoButton = 2131361894;
			
			// aapt resource value: 0x7f0a0090
			public const int Label = 2131361936;
			
			// aapt resource value: 0x7f0a0091
			public const int LayoutContainer = 2131361937;
			
			// aapt resource value: 0x7f0a0077
			public const int LinearDetailBody = 2131361911;
			
			// aapt resource value: 0x7f0a0076
			public const int LinearDetailContainer = 2131361910;
			
			// aapt resource value: 0x7f0a0075
			public const int LoadingLabel = 2131361909;
			
			// aapt resource value: 0x7f0a005f
			public const int MEFCredentialsBox = 2131361887;
			
			// aapt resource value: 0x7f0a005e
			public const int MEFCredentialsTitle = 2131361886;
			
			// aapt resource value: 0x7f0a0037
			public const int PatientDetailCF = 2131361847;
			
			// aapt resource value: 0x7f0a0038
			public const int PatientDetailDateOfBirth = 2131361848;
			
			// aapt resource value: 0x7f0a0036
			public const int PatientDetailName = 2131361846;
			
			// aapt resource value: 0x7f0a0026
			public const int PatientEditAddressBlock = 2131361830;
			
			// aapt resource value: 0x7f0a002c
			public const int PatientEditAddressReperibilitaBlock = 2131361836;
			
			// aapt resource value: 0x7f0a0029
			public const int PatientEditCAPBlock = 2131361833;
			
			// aapt resource value: 0x7f0a002f
			public const int PatientEditCAPReperibilitaBlock = 2131361839;
			
			// aapt resource value: 0x7f0a0027
			public const int PatientEditComune = 2131361831;
			
			// aapt resource value: 0x7f0a002d
			public const int PatientEditComuneReperibilita = 2131361837;
			
			// aapt resource value: 0x7f0a0024
			public const int PatientEditNameBlock = 2131361828;
			
			// aapt resource value: 0x7f0a002a
			public const int PatientEditProvinciaBlock = 2131361834;
			
			// aapt resource value: 0x7f0a0030
			public const int PatientEditProvinciaReperibilitaBlock = 2131361840;
			
			// aapt resource value: 0x7f0a0023
			public const int PatientEditSurnameBlock = 2131361827;
			
			// aapt resource value: 0x7f0a002b
			public const int PatientEditSurnameReperibilitaBlock = 2131361835;
			
			// aapt resource value: 0x7f0a0025
			public const int PatientEditTaxCodeBlock = 2131361829;
			
			// aapt resource value: 0x7f0a0033
			public const int PatientFooter = 2131361843;
			
			// aapt resource value: 0x7f0a0047
			public const int PatientFooterView = 2131361863;
			
			// aapt resource value: 0x7f0a0034
			public const int PatientHeaderSection = 2131361844;
			
			// aapt resource value: 0x7f0a0035
			public const int PatientPicture = 2131361845;
			
			// aapt resource value: 0x7f0a004c
			public const int PatientsListView = 2131361868;
			
			// aapt resource value: 0x7f0a004a
			public const int PatientsSearchView = 2131361866;
			
			// aapt resource value: 0x7f0a0020
			public const int PhoneButtonDetail = 2131361824;
			
			// aapt resource value: 0x7f0a001e
			public const int PhoneKindLabel = 2131361822;
			
			// aapt resource value: 0x7f0a001f
			public const int PhoneLabel = 2131361823;
			
			// aapt resource value: 0x7f0a0092
			public const int PhoneNumber = 2131361938;
			
			// aapt resource value: 0x7f0a0093
			public const int PhoneSection = 2131361939;
			
			// aapt resource value: 0x7f0a0040
			public const int PhoneSectionContainer = 2131361856;
			
			// aapt resource value: 0x7f0a003f
			public const int PhoneTitleLabel = 2131361855;
			
			// aapt resource value: 0x7f0a0014
			public const int ProblemBlock = 2131361812;
			
			// aapt resource value: 0x7f0a004f
			public const int ProblemListView = 2131361871;
			
			// aapt resource value: 0x7f0a004e
			public const int ProblemSearchView = 2131361870;
			
			// aapt resource value: 0x7f0a0051
			public const int ProtocolLabel = 2131361873;
			
			// aapt resource value: 0x7f0a0050
			public const int RegionsListView = 2131361872;
			
			// aapt resource value: 0x7f0a0010
			public const int ReleaseDateBlock = 2131361808;
			
			// aapt resource value: 0x7f0a0094
			public const int Root1 = 2131361940;
			
			// aapt resource value: 0x7f0a0095
			public const int Root3 = 2131361941;
			
			// aapt resource value: 0x7f0a0053
			public const int SendMailButton = 2131361875;
			
			// aapt resource value: 0x7f0a0052
			public const int SendSMSButton = 2131361874;
			
			// aapt resource value: 0x7f0a005c
			public const int ServerBox = 2131361884;
			
			// aapt resource value: 0x7f0a005b
			public const int ServerTitle = 2131361883;
			
			// aapt resource value: 0x7f0a0055
			public const int SetAccessCodeUnlockConfirmText = 2131361877;
			
			// aapt resource value: 0x7f0a0054
			public const int SetAccessCodeUnlockText = 2131361876;
			
			// aapt resource value: 0x7f0a0064
			public const int SettingsAccountBox = 2131361892;
			
			// aapt resource value: 0x7f0a0058
			public const int SettingsAccountEsciToggle = 2131361880;
			
			// aapt resource value: 0x7f0a0057
			public const int SettingsAccountLabel = 2131361879;
			
			// aapt resource value: 0x7f0a0065
			public const int SettingsAccountNameText = 2131361893;
			
			// aapt resource value: 0x7f0a0063
			public const int SettingsAccountTitle = 2131361891;
			
			// aapt resource value: 0x7f0a005a
			public const int SettingsDatabaseAzzeraToggle = 2131361882;
			
			// aapt resource value: 0x7f0a0059
			public const int SettingsDatabaseLabel = 2131361881;
			
			// aapt resource value: 0x7f0a0061
			public const int SettingsPasswordText = 2131361889;
			
			// aapt resource value: 0x7f0a0062
			public const int SettingsPincodeText = 2131361890;
			
			// aapt resource value: 0x7f0a005d
			public const int SettingsServerText = 2131361885;
			
			// aapt resource value: 0x7f0a0060
			public const int SettingsUsernameText = 2131361888;
			
			// aapt resource value: 0x7f0a0067
			public const int SicknessNoteSentListView = 2131361895;
			
			// aapt resource value: 0x7f0a0096
			public const int SicknessNoteSentMenuNew = 2131361942;
			
			// aapt resource value: 0x7f0a0097
			public const int SicknessNoteSentMenuRefresh = 2131361943;
			
			// aapt resource value: 0x7f0a0098
			public const int SicknessNoteSentMenu_Annulla = 2131361944;
			
			// aapt resource value: 0x7f0a0011
			public const int StartDateBlock = 2131361809;
			
			// aapt resource value: 0x7f0a0099
			public const int TabItemTextView = 2131361945;
			
			// aapt resource value: 0x7f0a003e
			public const int TelefonoSection = 2131361854;
			
			// aapt resource value: 0x7f0a0021
			public const int Text1 = 2131361825;
			
			// aapt resource value: 0x7f0a0022
			public const int Text2 = 2131361826;
			
			// aapt resource value: 0x7f0a009a
			public const int TextViewPatientDate = 2131361946;
			
			// aapt resource value: 0x7f0a009b
			public const int TextViewPatientSurname = 2131361947;
			
			// aapt resource value: 0x7f0a009c
			public const int Title = 2131361948;
			
			// aapt resource value: 0x7f0a0078
			public const int TitleTextView = 2131361912;
			
			// aapt resource value: 0x7f0a009d
			public const int TitleValueBlock1 = 2131361949;
			
			// aapt resource value: 0x7f0a009e
			public const int TitleValueBlock2 = 2131361950;
			
			// aapt resource value: 0x7f0a007b
			public const int TitleValue_LinearDetailContainer = 2131361915;
			
			// aapt resource value: 0x7f0a007c
			public const int TitleValue_TitleTextView = 2131361916;
			
			// aapt resource value: 0x7f0a007f
			public const int TitleValue_Toggle = 2131361919;
			
			// aapt resource value: 0x7f0a007e
			public const int TitleValue_ToggleContainer = 2131361918;
			
			// aapt resource value: 0x7f0a007d
			public const int TitleValue_ValueEditText = 2131361917;
			
			// aapt resource value: 0x7f0a0016
			public const int TraumaBlock = 2131361814;
			
			// aapt resource value: 0x7f0a0013
			public const int TypeBlock = 2131361811;
			
			// aapt resource value: 0x7f0a000d
			public const int ULSSBlock = 2131361805;
			
			// aapt resource value: 0x7f0a000c
			public const int ULSSBox = 2131361804;
			
			// aapt resource value: 0x7f0a0005
			public const int UnlockButton = 2131361797;
			
			// aapt resource value: 0x7f0a0072
			public const int UsageRightsAcceptButton = 2131361906;
			
			// aapt resource value: 0x7f0a006e
			public const int UsageRightsContent = 2131361902;
			
			// aapt resource value: 0x7f0a0071
			public const int UsageRightsDenyButton = 2131361905;
			
			// aapt resource value: 0x7f0a006f
			public const int UsageRightsWebView = 2131361903;
			
			// aapt resource value: 0x7f0a0079
			public const int ValueTextView = 2131361913;
			
			// aapt resource value: 0x7f0a0015
			public const int WorkdayBlock = 2131361813;
			
			// aapt resource value: 0x7f0a0018
			public const int WorkerDataBlock = 2131361816;
			
			// aapt resource value: 0x7f0a0083
			public const int action_accept = 2131361923;
			
			// aapt resource value: 0x7f0a0088
			public const int action_compose = 2131361928;
			
			// aapt resource value: 0x7f0a0084
			public const int action_list = 2131361924;
			
			// aapt resource value: 0x7f0a0085
			public const int action_patients_refresh = 2131361925;
			
			// aapt resource value: 0x7f0a0087
			public const int action_patients_settings = 2131361927;
			
			// aapt resource value: 0x7f0a0086
			public const int action_patients_settings_menu = 2131361926;
			
			// aapt resource value: 0x7f0a0089
			public const int action_requestCancel = 2131361929;
			
			// aapt resource value: 0x7f0a0082
			public const int action_send = 2131361922;
			
			// aapt resource value: 0x7f0a0081
			public const int action_settings = 2131361921;
			
			// aapt resource value: 0x7f0a0080
			public const int action_settings_menu = 2131361920;
			
			// aapt resource value: 0x7f0a009f
			public const int activationBlock = 2131361951;
			
			// aapt resource value: 0x7f0a00a0
			public const int addressText = 2131361952;
			
			// aapt resource value: 0x7f0a00a1
			public const int authorizationCompleteButton = 2131361953;
			
			// aapt resource value: 0x7f0a00a2
			public const int availabilityAddressText = 2131361954;
			
			// aapt resource value: 0x7f0a00a3
			public const int availabilityCityNextButton = 2131361955;
			
			// aapt resource value: 0x7f0a00a4
			public const int availabilityCityText = 2131361956;
			
			// aapt resource value: 0x7f0a00a5
			public const int availabilityPostalCodeText = 2131361957;
			
			// aapt resource value: 0x7f0a00a6
			public const int availabilityProvinceText = 2131361958;
			
			// aapt resource value: 0x7f0a00a7
			public const int availabilitySurnameText = 2131361959;
			
			// aapt resource value: 0x7f0a00a8
			public const int cityNextButton = 2131361960;
			
			// aapt resource value: 0x7f0a00a9
			public const int citySearchResults = 2131361961;
			
			// aapt resource value: 0x7f0a00aa
			public const int citySearchView = 2131361962;
			
			// aapt resource value: 0x7f0a00ab
			public const int cityText = 2131361963;
			
			// aapt resource value: 0x7f0a00ac
			public const int conferma = 2131361964;
			
			// aapt resource value: 0x7f0a00ad
			public const int extended_sicknessnote_sent_refresher = 2131361965;
			
			// aapt resource value: 0x7f0a000f
			public const int footer = 2131361807;
			
			// aapt resource value: 0x7f0a0070
			public const int footerView = 2131361904;
			
			// aapt resource value: 0x7f0a007a
			public const int imageButton1 = 2131361914;
			
			// aapt resource value: 0x7f0a00ae
			public const int itemSettingsMenuAuthorizzazione = 2131361966;
			
			// aapt resource value: 0x7f0a00af
			public const int ivPatient = 2131361967;
			
			// aapt resource value: 0x7f0a0049
			public const int linearLayout1 = 2131361865;
			
			// aapt resource value: 0x7f0a001b
			public const int linearLayout2 = 2131361819;
			
			// aapt resource value: 0x7f0a004d
			public const int linearLayout3 = 2131361869;
			
			// aapt resource value: 0x7f0a00b0
			public const int menuNext = 2131361968;
			
			// aapt resource value: 0x7f0a00b1
			public const int menu_save = 2131361969;
			
			// aapt resource value: 0x7f0a00b2
			public const int mnShowSentNotes = 2131361970;
			
			// aapt resource value: 0x7f0a00b3
			public const int mnrefresh = 2131361971;
			
			// aapt resource value: 0x7f0a00b4
			public const int mnsettings = 2131361972;
			
			// aapt resource value: 0x7f0a0032
			public const int myButton = 2131361842;
			
			// aapt resource value: 0x7f0a00b5
			public const int nameText = 2131361973;
			
			// aapt resource value: 0x7f0a0000
			public const int password = 2131361792;
			
			// aapt resource value: 0x7f0a00b6
			public const int passwordBlock = 2131361974;
			
			// aapt resource value: 0x7f0a00b7
			public const int patientsListView = 2131361975;
			
			// aapt resource value: 0x7f0a00b8
			public const int phoneType = 2131361976;
			
			// aapt resource value: 0x7f0a00b9
			public const int pincodeBlock = 2131361977;
			
			// aapt resource value: 0x7f0a0001
			public const int plaintext = 2131361793;
			
			// aapt resource value: 0x7f0a00ba
			public const int postalCodeText = 2131361978;
			
			// aapt resource value: 0x7f0a00bb
			public const int provinceText = 2131361979;
			
			// aapt resource value: 0x7f0a00bc
			public const int pull_to_refresh = 2131361980;
			
			// aapt resource value: 0x7f0a004b
			public const int refresher = 2131361867;
			
			// aapt resource value: 0x7f0a006d
			public const int scrollView1 = 2131361901;
			
			// aapt resource value: 0x7f0a00bd
			public const int searchView = 2131361981;
			
			// aapt resource value: 0x7f0a00be
			public const int sendMEFButton = 2131361982;
			
			// aapt resource value: 0x7f0a00bf
			public const int sendMEFProtocolLabel = 2131361983;
			
			// aapt resource value: 0x7f0a00c0
			public const int sendSmsButton = 2131361984;
			
			// aapt resource value: 0x7f0a00c1
			public const int settingsAccountBox = 2131361985;
			
			// aapt resource value: 0x7f0a00c2
			public const int settingsAccountNameText = 2131361986;
			
			// aapt resource value: 0x7f0a00c3
			public const int settingsAccountTitle = 2131361987;
			
			// aapt resource value: 0x7f0a00c4
			public const int settingsMEFCredentialsBox = 2131361988;
			
			// aapt resource value: 0x7f0a00c5
			public const int settingsMEFCredentialsTitle = 2131361989;
			
			// aapt resource value: 0x7f0a00c6
			public const int settingsPasswordText = 2131361990;
			
			// aapt resource value: 0x7f0a00c7
			public const int settingsPincodeText = 2131361991;
			
			// aapt resource value: 0x7f0a00c8
			public const int settingsServerBox = 2131361992;
			
			// aapt resource value: 0x7f0a00c9
			public const int settingsServerText = 2131361993;
			
			// aapt resource value: 0x7f0a00ca
			public const int settingsServerTitle = 2131361994;
			
			// aapt resource value: 0x7f0a00cb
			public const int settingsUsernameText = 2131361995;
			
			// aapt resource value: 0x7f0a00cc
			public const int sickNotesSentListView = 2131361996;
			
			// aapt resource value: 0x7f0a00cd
			public const int surnameText = 2131361997;
			
			// aapt resource value: 0x7f0a006a
			public const int tabcontent = 2131361898;
			
			// aapt resource value: 0x7f0a0068
			public const int tabhost = 2131361896;
			
			// aapt resource value: 0x7f0a003b
			public const int tableRow1 = 2131361851;
			
			// aapt resource value: 0x7f0a0069
			public const int tabs = 2131361897;
			
			// aapt resource value: 0x7f0a006b
			public const int tabsLayout = 2131361899;
			
			// aapt resource value: 0x7f0a006c
			public const int tabsText = 2131361900;
			
			// aapt resource value: 0x7f0a00ce
			public const int taxCodeText = 2131361998;
			
			// aapt resource value: 0x7f0a0002
			public const int toggle = 2131361794;
			
			// aapt resource value: 0x7f0a00cf
			public const int tvAddress = 2131361999;
			
			// aapt resource value: 0x7f0a00d0
			public const int tvCF = 2131362000;
			
			// aapt resource value: 0x7f0a00d1
			public const int tvDateOfBirth = 2131362001;
			
			// aapt resource value: 0x7f0a00d2
			public const int tvName = 2131362002;
			
			// aapt resource value: 0x7f0a00d3
			public const int ulssBlock = 2131362003;
			
			// aapt resource value: 0x7f0a00d4
			public const int usernameBlock = 2131362004;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int AccessCodeView = 2130903040;
			
			// aapt resource value: 0x7f030019
			public const int ListItemPatient = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int PatientDetail = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int Patients = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int PhoneListItem = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int Row_One_Section_Item = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int Settings = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int SicknessNoteListItem = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int TabItem = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int Welcome = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int activity_patient = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int activity_send_mef = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int activity_sickness_note_sent = 2130903076;
			
			// aapt resource value: 0x7f030001
			public const int apptheme_tab_indicator_holo = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int AslView = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int AuthorizationView = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int CertificateView = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int CitySearchView = 2130903045;
			
			// aapt resource value: 0x7f030025
			public const int authorization = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int block = 2130903078;
			
			// aapt resource value: 0x7f030006
			public const int control_listview_twocolsitem = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int control_listview_tworowsitem = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int EditPatientView = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int listviewitem_tworows_selectable = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int MainView = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int PatientDetailView = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int PatientsView = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int ProblemSearchView = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int RegionsView = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int SendMEFView = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int SetAccessCodeView = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int SettingsView = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int SicknessNoteSentView = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int SplashScreen = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int TabView = 2130903060;
			
			// aapt resource value: 0x7f030027
			public const int search_layout = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int setaccesscodelayout = 2130903080;
			
			// aapt resource value: 0x7f030015
			public const int tabwidget_tabs = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int UsageRightsView = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int WelcomeView = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int titlevalueblock = 2130903064;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class Menu
		{
			
			// aapt resource value: 0x7f090008
			public const int SicknessNoteSentMenu = 2131296264;
			
			// aapt resource value: 0x7f090009
			public const int SicknessNoteSentMenu_Edit = 2131296265;
			
			// aapt resource value: 0x7f09000a
			public const int citizen_menu = 2131296266;
			
			// aapt resource value: 0x7f090000
			public const int menu_activity_actions = 2131296256;
			
			// aapt resource value: 0x7f090001
			public const int menu_certificate_actions = 2131296257;
			
			// aapt resource value: 0x7f090002
			public const int menu_editpatient_actions = 2131296258;
			
			// aapt resource value: 0x7f090003
			public const int menu_patientdetail_activity_actions = 2131296259;
			
			// aapt resource value: 0x7f090004
			public const int menu_patients_actions = 2131296260;
			
			// aapt resource value: 0x7f090005
			public const int menu_settings_actions = 2131296261;
			
			// aapt resource value: 0x7f090006
			public const int menu_sicknessnotesent_actions = 2131296262;
			
			// aapt resource value: 0x7f090007
			public const int menu_sicknessnotesent_actions_editmode = 2131296263;
			
			// aapt resource value: 0x7f09000b
			public const int patient_option_menu = 2131296267;
			
			// aapt resource value: 0x7f09000c
			public const int settings_menu = 2131296268;
			
			// aapt resource value: 0x7f09000d
			public const int welcome_option_menu = 2131296269;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7f050003
			public const int SetAccessCodeText = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int UsageRightsText = 2131034116;
			
			// aapt resource value: 0x7f050002
			public const int app_name = 2131034114;
			
			// aapt resource value: 0x7f050001
			public const int hello = 2131034113;
			
			// aapt resource value: 0x7f050000
			public const int library_name = 2131034112;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public class Style
		{
			
			// aapt resource value: 0x7f08000e
			public const int ActionBarTabStyle_Cyriliacertificati = 2131230734;
			
			// aapt resource value: 0x7f08000f
			public const int ActionButton_CloseMode_Cyriliacertificati = 2131230735;
			
			// aapt resource value: 0x7f08000c
			public const int ActionMenuTitle = 2131230732;
			
			// aapt resource value: 0x7f08001b
			public const int AppTheme = 2131230747;
			
			// aapt resource value: 0x7f08000a
			public const int BlockItem = 2131230730;
			
			// aapt resource value: 0x7f080009
			public const int CenterBox = 2131230729;
			
			// aapt resource value: 0x7f08000d
			public const int CustomActionBarTheme = 2131230733;
			
			// aapt resource value: 0x7f080015
			public const int EditTextAppTheme = 2131230741;
			
			// aapt resource value: 0x7f080006
			public const int FlatButton = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int FlatButtonPressed = 2131230727;
			
			// aapt resource value: 0x7f080003
			public const int HighlightedLabel = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int HighlightedLabelSmall = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int HighlightedLabelSmallBlack = 2131230725;
			
			// aapt resource value: 0x7f080010
			public const int MyActionBar = 2131230736;
			
			// aapt resource value: 0x7f080011
			public const int MyTheme_ActionBar_TitleTextStyle = 2131230737;
			
			// aapt resource value: 0x7f08001a
			public const int OverFlow = 2131230746;
			
			// aapt resource value: 0x7f080019
			public const int ProgressBarAppTheme = 2131230745;
			
			// aapt resource value: 0x7f080016
			public const int TabAppTheme = 2131230742;
			
			// aapt resource value: 0x7f080017
			public const int TabTextAppTheme = 2131230743;
			
			// aapt resource value: 0x7f080018
			public const int TabWidgetAppTheme = 2131230744;
			
			// aapt resource value: 0x7f080000
			public const int Theme = 2131230720;
			
			// aapt resource value: 0x7f080002
			public const int Theme_IOSched = 2131230722;
			
			// aapt resource value: 0x7f080001
			public const int Theme_Splash = 2131230721;
			
			// aapt resource value: 0x7f080008
			public const int TopBox = 2131230728;
			
			// aapt resource value: 0x7f080014
			public const int WhatsOnButtonItem = 2131230740;
			
			// aapt resource value: 0x7f080012
			public const int WhatsOnItemBase = 2131230738;
			
			// aapt resource value: 0x7f080013
			public const int WhatsOnStaticItem = 2131230739;
			
			// aapt resource value: 0x7f08000b
			public const int cyriLiaTextViewStyle = 2131230731;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		public class Styleable
		{
			
			// aapt resource value: { 0x7F010000,0x7F010001,0x7F010002,0x7F010003,0x7F010004,0x7F010005,0x7F01000B,0x7F01000C,0x7F01000D }
			public static int[] CustomBlock = new int[] {
				2130771968,
				2130771969,
				2130771970,
				2130771971,
				2130771972,
				2130771973,
				2130771979,
				2130771980,
				2130771981};
			
			// aapt resource value: 0x00000005
			public const int CustomBlock_FontName = 5;
			
			// aapt resource value: 0x00000006
			public const int CustomBlock_hint = 6;
			
			// aapt resource value: 0x00000004
			public const int CustomBlock_Readonly = 4;
			
			// aapt resource value: 0x00000007
			public const int CustomBlock_title = 7;
			
			// aapt resource value: 0x00000000
			public const int CustomBlock_TitleText = 0;
			
			// aapt resource value: 0x00000008
			public const int CustomBlock_value = 8;
			
			// aapt resource value: 0x00000003
			public const int CustomBlock_ValueHint = 3;
			
			// aapt resource value: 0x00000001
			public const int CustomBlock_ValueText = 1;
			
			// aapt resource value: 0x00000002
			public const int CustomBlock_ValueType = 2;
			
			// aapt resource value: { 0x7F010006,0x7F010007,0x7F010008,0x7F010009,0x7F01000A }
			public static int[] TabWidget = new int[] {
				2130771974,
				2130771975,
				2130771976,
				2130771977,
				2130771978};
			
			// aapt resource value: 0x00000000
			public const int TabWidget_divider = 0;
			
			// aapt resource value: 0x00000004
			public const int TabWidget_tabLayout = 4;
			
			// aapt resource value: 0x00000001
			public const int TabWidget_tabStripEnabled = 1;
			
			// aapt resource value: 0x00000002
			public const int TabWidget_tabStripLeft = 2;
			
			// aapt resource value: 0x00000003
			public const int TabWidget_tabStripRight = 3;
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
