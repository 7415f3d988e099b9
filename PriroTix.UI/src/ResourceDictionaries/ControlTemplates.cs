/*
 * Builds the visual tree for a templated page: a zero-spacing stack with a NavigationProgressBar
 * on top and a ContentPresenter filling the space below. Resource and platform-dependent values
 * are resolved through ProvideValue, which gives each markup extension a target chain of element,
 * parent, then parentValues. Both root and parentValues must be assigned before LoadDataTemplate
 * runs, since the tap handler comes from root and every ProvideValue call copies parentValues.
 */
using Simplicity.UI.XF;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace PriroTix.UI.ResourceDictionaries {
	public partial class ControlTemplates : global::Xamarin.Forms.ResourceDictionary {
		private sealed partial class NavigationProgressBarBackTemplateLoader {
			internal object LoadDataTemplate()
			{
				var layout = new StackLayout ();
				var nameScope = new NameScope ();
				// The scope is attached to the root before any child value is resolved, because
				// each ProvideValue call below is given this same scope.
				NameScope.SetNameScope (layout, nameScope);
				layout.SetValue (StackLayout.SpacingProperty, 0.0);

				var navigationBar = new NavigationProgressBar ();
				navigationBar.BackgroundColor = (Color)ProvideValue (new StaticResourceExtension {Key = "PeltebexGreen400"}, navigationBar, layout, VisualElement.BackgroundColorProperty, nameScope, 43, 33);
				navigationBar.SetValue (NavigationProgressBar.LeftActionImageSourceProperty, ImageSource.FromFile ("ChevronLeftWhite"));
				// The label text is empty on Android and "Back" on iOS.
				navigationBar.LeftActionLabelText = (string)ProvideValue (new OnPlatformExtension {Android = "", iOS = "Back"}, navigationBar, layout, NavigationProgressBar.LeftActionLabelTextProperty, nameScope, 45, 37);
				navigationBar.SetValue (NavigationProgressBar.LeftActionColorProperty, Color.White);
				// The handler is bound to the root instance, so root must already be set here.
				navigationBar.LeftActionTapped += root.NavigationBar_LeftActionTapped;
				navigationBar.LeftActionFontFamily = (string)ProvideValue (new StaticResourceExtension {Key = "PeltebexSixInch"}, navigationBar, layout, NavigationProgressBar.LeftActionFontFamilyProperty, nameScope, 48, 37);
				navigationBar.SetValue (NavigationProgressBar.TitleTextColorProperty, Color.White);
				// Template bindings resolve against the templated parent, so the step values come
				// from that parent's BindingContext, while the title comes from its own Title
				// property.
				navigationBar.SetBinding (NavigationProgressBar.TotalStepsProperty,
					((IMarkupExtension<BindingBase>)new TemplateBindingExtension {Path = "BindingContext.TotalProgressSteps"}).ProvideValue (null));
				navigationBar.SetBinding (NavigationProgressBar.CurrentStepProperty,
					((IMarkupExtension<BindingBase>)new TemplateBindingExtension {Path = "BindingContext.CurrentStep"}).ProvideValue (null));
				navigationBar.SetBinding (NavigationProgressBar.TitleTextProperty,
					((IMarkupExtension<BindingBase>)new TemplateBindingExtension {Path = "Title"}).ProvideValue (null));
				navigationBar.TitleFontFamily = (string)ProvideValue (new StaticResourceExtension {Key = "PeltebexFootLong"}, navigationBar, layout, NavigationProgressBar.TitleFontFamilyProperty, nameScope, 53, 37);
				navigationBar.SetValue (NavigationProgressBar.TitleFontSizeProperty, 11.0);
				layout.Children.Add (navigationBar);

				var contentPresenter = new ContentPresenter ();
				// FillAndExpand lets the page content take all the vertical space the bar leaves.
				contentPresenter.SetValue (View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
				layout.Children.Add (contentPresenter);

				return layout;
			}

			private object ProvideValue (IMarkupExtension extension, object target, object parent, BindableProperty property, INameScope nameScope, int line, int position)
			{
				// With three parentValues, targets becomes [target, parent, p0, p1, p2], giving
				// the nearest objects first.
				var targets = new object[parentValues.Length + 2];
				Array.Copy (parentValues, 0, targets, 2, parentValues.Length);
				targets[0] = target;
				targets[1] = parent;

				var serviceProvider = new XamlServiceProvider ();
				// One provider object answers both the target and the reference service requests.
				var valueTargetProvider = new SimpleValueTargetProvider (targets, property, nameScope);
				serviceProvider.Add (typeof (IProvideValueTarget), valueTargetProvider);
				serviceProvider.Add (typeof (IReferenceProvider), valueTargetProvider);
				serviceProvider.Add (typeof (IXmlLineInfoProvider), new XmlLineInfoProvider (new XmlLineInfo (line, position)));
				return extension.ProvideValue (serviceProvider);
			}
		}

		private sealed partial class NavigationProgressBarBackTemplateLoader {
			/// <summary>
			/// Ancestor objects appended after target and parent in every resolution; this must be
			/// non-null when ProvideValue runs.
			/// </summary>
			internal object[] parentValues;
			internal ControlTemplates root;

			/// <summary>
			/// Leaves both fields unset; the creator assigns them before loading.
			/// </summary>
			public NavigationProgressBarBackTemplateLoader ()
			{
			}
		}
	}
}
