/*
 * Backs the product choice page of the installer. It reads a per-product enable flag from the
 * bootstrapper engine's string variables and turns each flag into a checked state and a
 * visibility. It also keeps a running count of checked products, and that count gates the Install
 * command. Each ProductNNChosen setter stores its flag and pushes it into ProductsChosen, which
 * adds one for true and subtracts one for false, so the count depends on every setter call and not
 * only on the final states. Labels and descriptions are looked up by key through the
 * Retranslatable base.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SQLWaysBA.Views;
using SQLWaysBA.ViewModels;

namespace SQLWaysBA.ViewModels
{
    public class ChooseProductsViewModel:Retranslatable
    {
        private RootViewModel root;
        private ICommand closeCommand;
        private ICommand nextCommand;

        /// <summary>
        /// This is a running tally, not a value derived from the flags. It moves by one on each
        /// setter call and is reset only by the recount at the end of the constructor.
        /// </summary>
        private int productsChosen = 0;

        public ChooseProductsViewModel(RootViewModel root)
        {
            this.InitStrings();
            this.root = root;
            this.root.PropertyChanged += RootPropertyChanged;
            // Each of these assignments runs a setter and moves the tally. For example, with all
            // four flags false the tally ends at -4, which is why it is recomputed from the flags
            // right after.
            this.Product01Chosen = IsEnabledDMWizard;
            this.Product02Chosen = IsEnabledAMWizard;
            this.Product03Chosen = IsEnabledAssessmentWizard;
            this.Product05Chosen = IsEnabledExpressConverter;

            // Start the count from the products chosen upon launch
            this.productsChosen = (Product01Chosen ? 1 : 0) + (Product02Chosen ? 1 : 0) + (Product03Chosen ? 1 : 0) + (Product05Chosen ? 1 : 0);
        }

        /// <summary>
        /// Registers the translation keys that the title, button and product label properties later
        /// resolve with GetTranslation.
        /// </summary>
        protected override void InitStrings()
        {
            base.InitStrings();
            base.InitTranslation("ChooseProductTitle");
            base.InitTranslation("InstallButtonText");
            base.InitTranslation("ExitButtonText");

            base.InitTranslation("DatabseConversionWizardName");
            base.InitTranslation("DatabseConversionWizardDesc");

            base.InitTranslation("SourceConversionWizardName");
            base.InitTranslation("SourceConversionWizardDesc");

            base.InitTranslation("AssessmentWizardName");
            base.InitTranslation("AssessmentWizardDesc");

            base.InitTranslation("AssessmentStudioName");
            base.InitTranslation("AssessmentStudioDesc");	
           
            base.InitTranslation("ExpressConverterName");
            base.InitTranslation("ExpressConverterDesc");
        }

        public ICommand CloseCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding gets the same
                // command. It closes the bootstrapper's main window.
                return closeCommand ?? (closeCommand = new RelayCommand(param => SQLWaysBootstrapper.View.Close()));
            }
        }

        public ICommand NextCommand
        {
            get
            {
                // Starts planning an install. It can run only while the tally of chosen products
                // is above zero.
                return nextCommand ?? (nextCommand = new RelayCommand(param => SQLWaysBootstrapper.Plan(LaunchAction.Install), param => ProductsChosen));
            }
        }

        public bool IsEnabledDMWizard
        {
            get
            {
                string strEnabled = SQLWaysBootstrapper.Model.Engine.StringVariables["IsEnabledDMWizard"];
                // The flag counts as enabled when the variable's value has exactly as many
                // characters as "Yes". So "Yes" gives true and "No" gives false. The three getters
                // below use the same rule.
                return strEnabled.Length == "Yes".Length;
            }
        }

        public bool IsEnabledAMWizard
        {
            get
            {
                string strEnabled = SQLWaysBootstrapper.Model.Engine.StringVariables["IsEnabledAMWizard"];
                return strEnabled.Length == "Yes".Length;
            }
        }

        public bool IsEnabledAssessmentWizard
        {
            get
            {
                string strEnabled = SQLWaysBootstrapper.Model.Engine.StringVariables["IsEnabledAssessmentWizard"];
                return strEnabled.Length == "Yes".Length;
            }
        }    

        public bool IsEnabledExpressConverter
        {
            get
            {
                string strEnabled = SQLWaysBootstrapper.Model.Engine.StringVariables["IsEnabledExpressConverter"];
                return strEnabled.Length == "Yes".Length;
            }
        }   

        public bool IsSQLWaysRU
        {
            get
            {
                string strEnabled = SQLWaysBootstrapper.Model.Engine.StringVariables["IsSQLWaysRU"];
                return strEnabled.Length == "Yes".Length;
            }
        }   

        /// <summary>
        /// Reading reports whether the tally is above zero. Writing true adds one and writing false
        /// subtracts one, with no check of any earlier state, and then bindings are notified. For
        /// example, a tally of 1 followed by a false write gives 0, which disables NextCommand.
        /// </summary>
        public bool ProductsChosen
        {
            get
            {
                return productsChosen > 0;
            }

            set
            {
                productsChosen += (value ? 1 : -1);
                OnPropertyChanged("ProductsChosen");
            }
        }

        public bool Product01Chosen
        {
            get
            {
                return product01Chosen;
            }

            set
            {
                // The flag is stored before the tally moves, so anything reacting to the
                // ProductsChosen notice already sees the new flag.
                product01Chosen = value;
                ProductsChosen = value;
            }
        }
        public string Product01LabelText { get { return GetTranslation("DatabseConversionWizardName"); } }
        public string Product01LabelDesc { get { return GetTranslation("DatabseConversionWizardDesc"); } }

        /// <summary>
        /// The getter maps the flag to Visible or Collapsed. The setter treats only Visible as
        /// chosen, so Hidden clears the flag just as Collapsed does.
        /// </summary>
        public Visibility IsVisibleProduct01 
        { 
            get
            {
                return this.Product01Chosen ? Visibility.Visible : Visibility.Collapsed;
            }

            set
            {
                Product01Chosen = (value == Visibility.Visible);
            }
        }
        private bool product01Chosen = false;

        public bool Product02Chosen
        {
            get
            {
                return product02Chosen;
            }

            set
            {
                product02Chosen = value;
                ProductsChosen = value;
            }
        }
        public string Product02LabelText { get { return GetTranslation("SourceConversionWizardName"); } }
        public string Product02LabelDesc { get { return GetTranslation("SourceConversionWizardDesc"); } }

        public Visibility IsVisibleProduct02
        {
            get
            {
                return this.Product02Chosen ? Visibility.Visible : Visibility.Collapsed;
            }

            set
            {
                Product02Chosen = (value == Visibility.Visible);
            }
        }
        private bool product02Chosen = false;

        public bool Product03Chosen
        {
            get
            {
                return product03Chosen;
            }

            set
            {
                product03Chosen = value;
                ProductsChosen = value;
            }
        }
        public string Product03LabelText { get { return GetTranslation("AssessmentWizardName"); } }
        public string Product03LabelDesc { get { return GetTranslation("AssessmentWizardDesc"); } }

        public Visibility IsVisibleProduct03
        {
            get
            {
                return this.Product03Chosen ? Visibility.Visible : Visibility.Collapsed;
            }

            set
            {
                Product03Chosen = (value == Visibility.Visible);
            }
        }
        private bool product03Chosen = false;

        /// <summary>
        /// Unlike the other four flags, this one is not seeded from an engine variable in the
        /// constructor. It therefore starts false and is left out of the initial recount.
        /// </summary>
        public bool Product04Chosen
        {
            get
            {
                return product04Chosen;
            }

            set
            {
                product04Chosen = value;
                ProductsChosen = value;
            }
        }
        public string Product04LabelText { get { return GetTranslation("AssessmentStudioName"); } }
        public string Product04LabelDesc { get { return GetTranslation("AssessmentStudioDesc"); }}

        public Visibility IsVisibleProduct04
        {
            get
            {
                return this.Product04Chosen ? Visibility.Visible : Visibility.Collapsed;
            }

            set
            {
                Product04Chosen = (value == Visibility.Visible);
            }
        }
        private bool product04Chosen = false;

        public bool Product05Chosen
        {
            get
            {
                return product05Chosen;
            }

            set
            {
                product05Chosen = value;
                ProductsChosen = value;
            }
        }
        public string Product05LabelText { get { return GetTranslation("ExpressConverterName"); } }
        public string Product05LabelDesc { get { return GetTranslation("ExpressConverterDesc"); } }

        public Visibility IsVisibleProduct05
        {
            get
            {
                return this.Product05Chosen ? Visibility.Visible : Visibility.Collapsed;
            }

            set
            {
                Product05Chosen = (value == Visibility.Visible);
            }
        }
        private bool product05Chosen = false;


        public string ChooseProductTitle { get { return GetTranslation("ChooseProductTitle"); } }
        public string InstallButtonText { get { return GetTranslation("InstallButtonText"); } }
        public string ExitButtonText { get { return GetTranslation("ExitButtonText"); } }

        /// <summary>
        /// When the root's State changes, this re-announces three enable-related names so bound
        /// controls read them again. Any other root change is ignored.
        /// </summary>
        private void RootPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ("State" == e.PropertyName)
            {
                this.OnPropertyChanged("CompleteEnabled");
                this.OnPropertyChanged("ExitEnabled");
                this.OnPropertyChanged("UninstallEnabled");
            }
        }
    }
}
