/*
 * Wraps one Product for editing in the property panel, or no product at all for the combo box's
 * empty entry. Populate binds the product, messenger and flags, counts the occurrences that
 * reference the product to decide whether edits need confirmation, and loads the supplier and
 * manufacturer names. The name and model-number setters and the clear commands ask for
 * confirmation where required, write to the Product, and publish PropertyHasChangedEvent. An
 * instance that was never populated has a null Product, so its read properties return empty
 * strings or null.
 */
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Property;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;

namespace Desktop.Common.Occurrences.Providers
{
    public class ProductViewModel : PropertyChangedImpl
    {
        private readonly IDbItemBuilder<Occurrence> builder;
        private readonly IMessageBoxService messageBoxService;
        private IMessenger propertyPanelMessenger;
        private string supplierName;
        private string manufacturerName;
        /// <summary>
        /// True when more than one occurrence references the product. It becomes false once the
        /// user confirms, so later edits on this instance do not ask again.
        /// </summary>
        private bool warnBeforeModification;
        private bool canModifyProduct;
        private bool isSupplierCheckBoxChecked;
        private bool isManufacturerCheckBoxChecked;

        public ProductViewModel(ICommandFactory commandFactory,
            IDbItemBuilder<Occurrence> builder, IMessageBoxService messageBoxService)
        {
            this.builder = builder;
            this.messageBoxService = messageBoxService;

            SetSupplierCommand = commandFactory.Create<ProductGroupSelectSupplierCommand>();
            SetManufacturerCommand = commandFactory.Create<ProductGroupSelectManufacturerCommand>();
            ClearSupplierCommand = new DelegateCommand(ClearSupplier, CanClearSupplier);
            ClearManufacturerCommand = new DelegateCommand(ClearManufacturer, CanClearManufacturer);
        }

        public Product Product { get; private set; }
        public ProductGroupSelectSupplierCommand SetSupplierCommand { get; }
        public ProductGroupSelectManufacturerCommand SetManufacturerCommand { get; }
        public DelegateCommand ClearManufacturerCommand { get; }
        public DelegateCommand ClearSupplierCommand { get; }
        public string ProductModelName
        {
            get
            {
                return IsEmpty ? string.Empty : Product.ModelNumber;
            }
            set
            {
                // On the empty entry, or when the user cancels, the new value is dropped and no
                // notification is raised.
                if (IsEmpty || AskUserForConfirmationIfNecessary() != MessageBoxResult.OK) return;

                Product.ModelNumber = value;
                Notify("ProductModelName");
                propertyPanelMessenger.Publish(new PropertyHasChangedEvent
                {
                    PropertyHasChanged = true
                });
            }
        }

        public string ProductName
        {
            get
            {
                return IsEmpty ? string.Empty : Product.Name;
            }
            set
            {
                if (IsEmpty || AskUserForConfirmationIfNecessary() != MessageBoxResult.OK) return;

                Product.Name = value;
                Notify("ProductName");
                propertyPanelMessenger.Publish(new PropertyHasChangedEvent
                {
                    PropertyHasChanged = true
                });
                Notify(() => Title);
            }
        }

        public string Title => Product == null ? string.Empty : Product.NumberAndName;

        public bool IsEmpty => Product == null;

        /// <summary>
        /// False for the empty entry even if Populate was called with canModifyProduct true.
        /// </summary>
        public bool CanModifyProduct => !IsEmpty && canModifyProduct;

        public Firm Supplier
        {
            get
            {
                return IsEmpty ? null : Product.Supplier;
            }
            // Unlike ClearSupplier, this setter asks for no confirmation. It updates the product,
            // publishes a change, refreshes both supplier commands and copies the firm's name.
            set
            {
                Product.Supplier = value;
                propertyPanelMessenger.Publish(new PropertyHasChangedEvent
                                                   {
                                                       PropertyHasChanged = true
                                                   });
                ClearSupplierCommand.RaiseCanExecuteChanged();
                SetSupplierCommand.RaiseCanExecuteChanged();
                SupplierName = value.Name;
            }
        }

        public Firm Manufacturer
        {
            get
            {
                return IsEmpty ? null : Product.Manufacturer;
            }
            set
            {
                Product.Manufacturer = value;
                propertyPanelMessenger.Publish(new PropertyHasChangedEvent
                                                   {
                                                       PropertyHasChanged = true
                                                   });
                ClearManufacturerCommand.RaiseCanExecuteChanged();
                SetManufacturerCommand.RaiseCanExecuteChanged();
                ManufacturerName = value.Name;
            }
        }

        public string ManufacturerName
        {
            get { return manufacturerName; }
            private set
            {
                manufacturerName = value;
                Notify("ManufacturerName");
            }
        }

        public string SupplierName
        {
            get { return supplierName; }
            private set
            {
                supplierName = value;
                Notify("SupplierName");
            }
        }

        public bool IsSupplierCheckBoxChecked
        {
            get { return isSupplierCheckBoxChecked; }
            set
            {
                isSupplierCheckBoxChecked = value;
                ClearSupplierCommand.RaiseCanExecuteChanged();
                SetSupplierCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsManufacturerCheckBoxChecked
        {
            get { return isManufacturerCheckBoxChecked; }
            set
            {
                isManufacturerCheckBoxChecked = value;
                ClearManufacturerCommand.RaiseCanExecuteChanged();
                SetManufacturerCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsMultiSelecting { get; private set; }

        /// <summary>
        /// The flags and messenger are stored before the Supplier and Manufacturer setters run,
        /// because those setters publish through the messenger.
        /// </summary>
        public void Populate(Product product, IMessenger propertyPanelMessenger, bool canModifyProduct, bool isMultiSelecting)
        {
            IsMultiSelecting = isMultiSelecting;
            this.canModifyProduct = canModifyProduct;
            this.propertyPanelMessenger = propertyPanelMessenger;
            Product = product;

            // Example: the product is used by 3 occurrences, so a count of 3 turns warnings on. A
            // count of 1 means only this selection uses it.
            var filter = DbFilter.For<Occurrence>(fb => fb.Where(o => o.Product.Id).IsEqualTo(Product.Id));
            warnBeforeModification = builder.GetCount(filter) > 1;

            // Going through the setter also publishes PropertyHasChangedEvent while loading.
            if (product.Supplier != null) Supplier = product.Supplier;
            else
            {
                SupplierName = string.Empty;
                ClearSupplierCommand.RaiseCanExecuteChanged();
            }
            if (product.Manufacturer != null) Manufacturer = product.Manufacturer;
            else
            {
                ManufacturerName = string.Empty;
                ClearManufacturerCommand.RaiseCanExecuteChanged();
            }

            Notify(() => CanModifyProduct);
            Notify("ProductName");
            Notify("ProductModelName");
            Notify(() => Title);
        }

        /// <summary>
        /// Example: the first edit of a shared product shows OK/Cancel. OK returns OK and turns the
        /// warning off for later edits, while Cancel keeps it on for the next attempt.
        /// </summary>
        public MessageBoxResult AskUserForConfirmationIfNecessary()
        {
            if (warnBeforeModification == false) return MessageBoxResult.OK;

            MessageBoxResult result =
                messageBoxService.OkCancel(
                    Language.GetLang("LANG_CONFIRM_UPDATE_PRODUCT_WILL_AFFECT_MULTIPLE_OCCURRENCES"),
                    Language.GetLang("LANG_WARNING"));

            warnBeforeModification = result != MessageBoxResult.OK;
            return result;
        }

        /// <summary>
        /// Example: in multi-select with a manufacturer set and the product modifiable, this is
        /// still false until the manufacturer checkbox is ticked.
        /// </summary>
        private bool CanClearManufacturer()
        {
            var canCLear = (!IsEmpty && Product.Manufacturer != null);
            
            return IsMultiSelecting ? IsManufacturerCheckBoxChecked && canCLear && CanModifyProduct : 
                 canCLear && CanModifyProduct;

        }

        /// <summary>
        /// The name is blanked and a change is published only after confirmation. The product is
        /// not saved here.
        /// </summary>
        private void ClearManufacturer()
        {
            if (AskUserForConfirmationIfNecessary() != MessageBoxResult.OK) return;

            Product.Manufacturer = null;
            ClearManufacturerCommand.RaiseCanExecuteChanged();
            ManufacturerName = string.Empty;
            propertyPanelMessenger.Publish(new PropertyHasChangedEvent { PropertyHasChanged = true });
        }

        /// <summary>
        /// Same rule as CanClearManufacturer, applied to the supplier and its checkbox.
        /// </summary>
        private bool CanClearSupplier()
        {
            var canCLear = (!IsEmpty && Product.Supplier != null);
            
            return IsMultiSelecting ? 
                IsSupplierCheckBoxChecked && canCLear && CanModifyProduct : 
                canCLear && CanModifyProduct;
        }

        private void ClearSupplier()
        {
            if (AskUserForConfirmationIfNecessary() != MessageBoxResult.OK) return;

            Product.Supplier = null;
            ClearSupplierCommand.RaiseCanExecuteChanged();
            SupplierName = string.Empty;
            propertyPanelMessenger.Publish(new PropertyHasChangedEvent { PropertyHasChanged = true });
        }
    }
}
