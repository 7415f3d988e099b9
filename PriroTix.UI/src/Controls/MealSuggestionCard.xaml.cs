/*
 * Defines a card view whose appearance is driven by bindable properties, which the markup loaded
 * by InitializeComponent can bind to. Setting MealTime calls OnTimeOfDayChanged, which rewrites
 * HeadingColor, SummaryColor and CardColor to one fixed three-colour scheme per meal. Setting
 * ImageLayout calls OnImageLayoutChanged, which sets exactly one of the three Show…Layout flags to
 * true and the other two to false. The static GetImageLayoutForBuildType turns a BuildType into an
 * ImageLayoutForCard, so a caller can pass its result to ImageLayout and get the matching flag
 * raised.
 */
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;

using PriroTix.UI.Helpers;

using Simplicity.UI.XF;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Controls 
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class MealSuggestionCard : ContentView
	{
        #region Bindable Properties

        /// <summary>
        /// Holds an already built image; ImageUrl has its own separate property, and neither
        /// property writes to the other.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
           propertyName: "ImageSource",
           returnType: typeof(ImageSource),
           declaringType: typeof(MealSuggestionCard),
           defaultValue: null,
           defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// A change runs OnImageUrlChanged, but that handler only type-checks the card and changes
        /// no state.
        /// </summary>
        public static readonly BindableProperty ImageUrlProperty = BindableProperty.Create(
            propertyName: "ImageUrl",
            returnType: typeof(string),
            declaringType: typeof(MealSuggestionCard),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnImageUrlChanged);

        /// <summary>
        /// This default equals the Breakfast CardColor, so an unchanged card already looks like a
        /// breakfast card.
        /// </summary>
        public static readonly BindableProperty CardColorProperty = BindableProperty.Create(
           propertyName: "CardColor",
           returnType: typeof(Color),
           declaringType: typeof(MealSuggestionCard),
           defaultValue: PeltebexColor.PeltebexYellow400,
           defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The colour callback runs only on a change. A card left at the default Breakfast
        /// therefore keeps the default values of HeadingColor, SummaryColor and CardColor, which
        /// match the colours from the Breakfast branch of OnTimeOfDayChanged.
        /// </summary>
        public static readonly BindableProperty MealTimeProperty = BindableProperty.Create(
           propertyName: "MealTime",
           returnType: typeof(MealTimeTypes),
           declaringType: typeof(MealSuggestionCard),
           propertyChanged: OnTimeOfDayChanged,
           defaultValue: MealTimeTypes.Breakfast,
           defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// These three flags default to false and are written only by OnImageLayoutChanged, so
        /// until ImageLayout changes none of the three layouts is flagged as shown.
        /// </summary>
        public static readonly BindableProperty ShowHorizontalCropLayoutProperty = BindableProperty.Create(
           propertyName: "ShowHorizontalCropLayout",
           returnType: typeof(bool),
           declaringType: typeof(MealSuggestionCard),
           defaultValue: false,
           defaultBindingMode: BindingMode.OneWay);


        public static readonly BindableProperty ShowVerticalCropLayoutProperty = BindableProperty.Create(
          propertyName: "ShowVerticalCropLayout",
          returnType: typeof(bool),
          declaringType: typeof(MealSuggestionCard),
          defaultValue: false,
          defaultBindingMode: BindingMode.OneWay);


        public static readonly BindableProperty ShowCenterFullLayoutProperty = BindableProperty.Create(
          propertyName: "ShowCenterFullLayout",
          returnType: typeof(bool),
          declaringType: typeof(MealSuggestionCard),
          defaultValue: false,
          defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// A change runs OnImageLayoutChanged, which turns the new value into the three Show…Layout
        /// flags.
        /// </summary>
        public static readonly BindableProperty ImageLayoutProperty = BindableProperty.Create(
          propertyName: "ImageLayout",
          returnType: typeof(ImageLayoutForCard),
          declaringType: typeof(MealSuggestionCard),
          defaultValue: null,
          defaultBindingMode: BindingMode.OneWay,
          propertyChanged: OnImageLayoutChanged);

        public static readonly BindableProperty HeadingProperty = BindableProperty.Create(
            propertyName: "Heading",
            returnType: typeof(string),
            declaringType: typeof(MealSuggestionCard),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty SummaryProperty = BindableProperty.Create(
            propertyName: "Summary",
            returnType: typeof(string),
            declaringType: typeof(MealSuggestionCard),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The defaults of HeadingColor and SummaryColor equal the Breakfast branch of
        /// OnTimeOfDayChanged, so setting MealTime to Breakfast on a fresh card gives the same
        /// colours.
        /// </summary>
        public static readonly BindableProperty HeadingColorProperty = BindableProperty.Create(
            propertyName: "HeadingColor",
            returnType: typeof(Color),
            declaringType: typeof(MealSuggestionCard),
            defaultValue: PeltebexColor.Grey80,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty SummaryColorProperty = BindableProperty.Create(
            propertyName: "SummaryColor",
            returnType: typeof(Color),
            declaringType: typeof(MealSuggestionCard),
            defaultValue: PeltebexColor.PeltebexGreen400,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// This and the next three properties are plain value holders with no change handler;
        /// nothing in this class reads them.
        /// </summary>
        public static readonly BindableProperty CardShadowColorProperty = BindableProperty.Create(
            propertyName: "CardShadowColor",
            returnType: typeof(Color),
            declaringType: typeof(BaseCropCard),
            defaultValue: Color.Transparent,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty PlaceholderImageResourceProperty = BindableProperty.Create(
            propertyName: "PlaceholderImageResource",
            returnType: typeof(string),
            declaringType: typeof(BaseCropCard),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ProductCategoryTypeProperty = BindableProperty.Create(
            propertyName: "ProductCategoryType",
            returnType: typeof(CategoryTypes),
            declaringType: typeof(BaseCropCard),
            defaultValue: default(CategoryTypes),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ProductBuildTypeProperty = BindableProperty.Create(
            propertyName: "ProductBuildType",
            returnType: typeof(BuildType),
            declaringType: typeof(BaseCropCard),
            defaultValue: default(BuildType),
            defaultBindingMode: BindingMode.OneWay);

        #endregion

        public MealSuggestionCard ()
		{
			// Builds the child views from the compiled markup; bindable property defaults exist
			// before this runs, so the view first sees default values.
			InitializeComponent ();
		}

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        public Color CardColor
        {
            get { return (Color)GetValue(CardColorProperty); }
            set { SetValue(CardColorProperty, value); }
        }

        public MealTimeTypes MealTime
        {
            get { return (MealTimeTypes)GetValue(MealTimeProperty); }
            // Setting a value different from the current one runs OnTimeOfDayChanged, which
            // overwrites any HeadingColor, SummaryColor or CardColor set by hand earlier.
            set { SetValue(MealTimeProperty, value); }
        }

        public bool ShowCenterFullLayout
        {
            get { return (bool)GetValue(ShowCenterFullLayoutProperty); }
            set { SetValue(ShowCenterFullLayoutProperty, value); }
        }

        public bool ShowVerticalCropLayout
        {
            get { return (bool)GetValue(ShowVerticalCropLayoutProperty); }
            set { SetValue(ShowVerticalCropLayoutProperty, value); }
        }

        public bool ShowHorizontalCropLayout
        {
            get { return (bool)GetValue(ShowHorizontalCropLayoutProperty); }
            set { SetValue(ShowHorizontalCropLayoutProperty, value); }
        }

        public ImageLayoutForCard ImageLayout
        {
            get { return (ImageLayoutForCard)GetValue(ImageLayoutProperty); }
            // Assigning a value here flips the three Show…Layout flags; setting those flags
            // directly instead bypasses the rule that only one is true.
            set { SetValue(ImageLayoutProperty, value); }
        }

        public string Summary
        {
            get { return (string)GetValue(SummaryProperty); }
            set { SetValue(SummaryProperty, value); }
        }

        public string Heading
        {
            get { return (string)GetValue(HeadingProperty); }
            set { SetValue(HeadingProperty, value); }
        }

        public Color SummaryColor
        {
            get { return (Color)GetValue(SummaryColorProperty); }
            set { SetValue(SummaryColorProperty, value); }
        }

        public Color HeadingColor
        {
            get { return (Color)GetValue(HeadingColorProperty); }
            set { SetValue(HeadingColorProperty, value); }
        }

        public Color CardShadowColor
        {
            get { return (Color)GetValue(CardShadowColorProperty); }
            set { SetValue(CardShadowColorProperty, value); }
        }
        
        public string PlaceholderImageResource
        {
            get { return (string)GetValue(PlaceholderImageResourceProperty); }
            set { SetValue(PlaceholderImageResourceProperty, value); }
        }

        public CategoryTypes ProductCategoryType
        {
            get { return (CategoryTypes)GetValue(ProductCategoryTypeProperty); }
            set { SetValue(ProductCategoryTypeProperty, value); }
        }

        public BuildType ProductBuildType
        {
            get { return (BuildType)GetValue(ProductBuildTypeProperty); }
            set { SetValue(ProductBuildTypeProperty, value); }
        }

        /// <summary>
        /// Gets the image layout for build type for displaying to the card component.
        /// </summary>
        /// <param name="buildType">Build type.</param>
        /// <returns>The image layout for build type.</returns>
        public static ImageLayoutForCard GetImageLayoutForBuildType(BuildType buildType)
        {
            ImageLayoutForCard layout;

            // Groups the listed build types by crop direction; for example, Footlongs_HowToUse
            // yields VerticalCrop, and any other build type, including the enum's default value,
            // falls through to CenterFull.
            switch (buildType)
            {
                case BuildType.RoastedChickenWings_HowToUse:
                case BuildType.SaladByTheFoot_HowToUse:
                case BuildType.PepperoniPizza_HowToUse:
                case BuildType.PizzaByTheFoot_HowToUse:
                case BuildType.OrganicFreckledTortilla_HowToUse:
                    // The five listed build types show their image cropped horizontally.
                    layout = ImageLayoutForCard.HorizontalCrop;
                    break;
                case BuildType.Footlongs_HowToUse:
                case BuildType.FiveLoaded_HowToUse:
                    layout = ImageLayoutForCard.VerticalCrop;
                    break;
                default:
                    // Any build type not listed above, including values added to the enum later,
                    // gets the full centred image.
                    layout = ImageLayoutForCard.CenterFull;
                    break;
            }

            return layout;
        }

        /// <summary>
        /// Runs only when MealTime changes to a new value, so it never runs for a card that keeps
        /// the Breakfast default.
        /// </summary>
        static void OnTimeOfDayChanged(BindableObject bindable, object oldValue, object newValue)
        {
			// The pattern match skips any other bindable, so the handler cannot cast a foreign
			// object.
			if (bindable is MealSuggestionCard suggestion)
			{
				// Each branch sets all three colours together, so a switch from Dinner to Lunch
				// leaves no Dinner colour behind.
				switch ((MealTimeTypes)newValue)
				{
					case MealTimeTypes.Lunch:
						suggestion.HeadingColor = PeltebexColor.SpinachGreen;
						suggestion.SummaryColor = PeltebexColor.Grey80;
						suggestion.CardColor = PeltebexColor.LettuceGreen;
						break;

					case MealTimeTypes.Dinner:
						// Dinner uses white heading text on the green card, with the summary in
						// yellow.
						suggestion.HeadingColor = Color.White;
						suggestion.SummaryColor = PeltebexColor.PeltebexYellow400;
						suggestion.CardColor = PeltebexColor.PeltebexGreen400;
						break;

					// Even though we just support 3 type of meals, displays a default scheme
					// to the Breakfast meal
					case MealTimeTypes.Breakfast:
					// Any MealTimeTypes value other than Lunch or Dinner shares the Breakfast
					// scheme of grey heading, green summary and yellow card.
					default:
						suggestion.HeadingColor = PeltebexColor.Grey80;
						suggestion.SummaryColor = PeltebexColor.PeltebexGreen400;
						suggestion.CardColor = PeltebexColor.PeltebexYellow400;
						break;
				}
			}
        }

        /// <summary>
        /// Keeps the three Show…Layout flags in step with ImageLayout, so bound views can each show
        /// or hide on one flag.
        /// </summary>
        static void OnImageLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is MealSuggestionCard suggestion)
            {
                // A null new value is treated as CenterFull before the cast, so the unbox to the
                // enum does not meet null.
                var layout = (ImageLayoutForCard)(newValue ?? ImageLayoutForCard.CenterFull);

                // Every branch writes all three flags, so exactly one is true after any change;
                // for example, VerticalCrop gives false, true, false for horizontal, vertical and
                // centre.
                switch (layout)
                {
                    case ImageLayoutForCard.HorizontalCrop:
                        suggestion.ShowHorizontalCropLayout = true;
                        suggestion.ShowVerticalCropLayout = false;
                        suggestion.ShowCenterFullLayout = false;
                        break;

                    case ImageLayoutForCard.VerticalCrop:
                        suggestion.ShowHorizontalCropLayout = false;
                        suggestion.ShowVerticalCropLayout = true;
                        suggestion.ShowCenterFullLayout = false;
                        break;

                    // An unknown enum value shows the centred full image, the same choice
                    // GetImageLayoutForBuildType makes for unlisted build types.
                    case ImageLayoutForCard.CenterFull:
                    default:
                        suggestion.ShowHorizontalCropLayout = false;
                        suggestion.ShowVerticalCropLayout = false;
                        suggestion.ShowCenterFullLayout = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Bound to ImageUrlProperty as its change handler; it runs on each new ImageUrl value.
        /// </summary>
        static void OnImageUrlChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The body is empty, so a new URL changes no other property of the card.
            if (bindable is MealSuggestionCard suggestion)
            {
                
            }
        }
    }
}
