// The Styleable arrays that Resource.Designer.cs fills in its static constructor, declared as aapt declares them.
namespace IxreVio.Tims.Droid {
    
    
    public partial class Resource {
        
        public partial class Styleable {
            
            /// <summary>
            /// Every field starts as null and stays null until it is assigned, so a read before the
            /// designer has assigned it yields null. Each array lists attribute resource ids in
            /// aapt's order, and Android's ObtainStyledAttributes returns values in that same
            /// order. Code that reads an attribute by index therefore depends on an id's position
            /// within its array.
            /// </summary>
            public static int[] ActionBar;
            public static int[] ActionBarLayout;
            public static int[] ActionMenuItemView;
            public static int[] ActionMenuView;
            public static int[] ActionMode;
            public static int[] ActivityChooserView;
            public static int[] AlertDialog;
            public static int[] AnimatedStateListDrawableCompat;
            public static int[] AnimatedStateListDrawableItem;
            public static int[] AnimatedStateListDrawableTransition;
            public static int[] AppBarLayout;
            public static int[] AppBarLayoutStates;
            /// <summary>
            /// Names with an underscore, such as AppBarLayout_Layout, are separate styleables with
            /// arrays of their own, not parts of the array named before the underscore.
            /// </summary>
            public static int[] AppBarLayout_Layout;
            public static int[] AppCompatImageView;
            public static int[] AppCompatSeekBar;
            public static int[] AppCompatTextHelper;
            public static int[] AppCompatTextView;
            public static int[] AppCompatTheme;
            public static int[] BottomAppBar;
            public static int[] BottomNavigationView;
            public static int[] BottomSheetBehavior_Layout;
            public static int[] ButtonBarLayout;
            public static int[] CardView;
            public static int[] Chip;
            public static int[] ChipGroup;
            public static int[] CollapsingToolbarLayout;
            public static int[] CollapsingToolbarLayout_Layout;
            public static int[] ColorStateListItem;
            public static int[] CompoundButton;
            public static int[] CoordinatorLayout;
            public static int[] CoordinatorLayout_Layout;
            public static int[] DesignTheme;
            public static int[] DrawerArrowToggle;
            public static int[] FloatingActionButton;
            public static int[] FloatingActionButton_Behavior_Layout;
            public static int[] FlowLayout;
            public static int[] FontFamily;
            public static int[] FontFamilyFont;
            public static int[] ForegroundLinearLayout;
            public static int[] Fragment;
            public static int[] FragmentContainerView;
            public static int[] GradientColor;
            public static int[] GradientColorItem;
            /// <summary>
            /// These fields are public, static and not readonly. If an array is replaced or one of
            /// its elements is changed, every later reader in the process sees that change.
            /// </summary>
            public static int[] ItemsViewRendererTheme;
            public static int[] LinearLayoutCompat;
            public static int[] LinearLayoutCompat_Layout;
            public static int[] ListPopupWindow;
            public static int[] LoadingImageView;
            public static int[] MapAttrs;
            public static int[] MaterialButton;
            public static int[] MaterialCardView;
            public static int[] MaterialComponentsTheme;
            public static int[] MediaRouteButton;
            public static int[] MenuGroup;
            public static int[] MenuItem;
            public static int[] MenuView;
            public static int[] NavigationView;
            public static int[] PopupWindow;
            public static int[] PopupWindowBackgroundState;
            public static int[] ProgressWheel;
            public static int[] RecycleListView;
            public static int[] RecyclerView;
            public static int[] ScrimInsetsFrameLayout;
            public static int[] ScrollingViewBehavior_Layout;
            public static int[] SearchView;
            /// <summary>
            /// Each field name must match, case included, the name the designer assigns to. If a
            /// field is renamed here or in the designer alone, that assignment no longer compiles.
            /// </summary>
            public static int[] SignaturePadView;
            public static int[] SignInButton;
            public static int[] Snackbar;
            public static int[] SnackbarLayout;
            public static int[] Spinner;
            public static int[] StateListDrawable;
            public static int[] StateListDrawableItem;
            public static int[] SwitchCompat;
            public static int[] TabItem;
            public static int[] TabLayout;
            public static int[] TextAppearance;
            public static int[] TextInputLayout;
            public static int[] ThemeEnforcement;
            public static int[] Toolbar;
            public static int[] View;
            public static int[] ViewBackgroundHelper;
            /// <summary>
            /// The order in which the fields are declared has no effect on their contents; each
            /// array's ids come only from the designer's assignment.
            /// </summary>
            public static int[] ViewStubCompat;
        }
    }
}
