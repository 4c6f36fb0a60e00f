using Vulcan;

// The tab windows PurchaseViewWindow opens for each kind of purchase level item (held nowhere; their VO
// Init, which placed the pages, is lost like the other windows'): PurchaseTabWindow's load, dynamic tabs
// and notifications under the names and in the form PurchaseViewWindow creates them (owner, project).
public class TenderGroupTabWindow : PurchaseTabWindow
{
	public TenderGroupTabWindow(params __Usual[] args) : base(args) { }
}

public class TenderSubGroupTabWindow : PurchaseTabWindow
{
	public TenderSubGroupTabWindow(params __Usual[] args) : base(args) { }
}

public class TenderGroupTopLevelTabWindow : PurchaseTabWindow
{
	public TenderGroupTopLevelTabWindow(params __Usual[] args) : base(args) { }
}

public class TenderTabWindow : PurchaseTabWindow
{
	public TenderTabWindow(params __Usual[] args) : base(args) { }
}

public class OfferTabWindow : PurchaseTabWindow
{
	public OfferTabWindow(params __Usual[] args) : base(args) { }
}

public class AgreementTabWindow : PurchaseTabWindow
{
	public AgreementTabWindow(params __Usual[] args) : base(args) { }
}

public class OrderTabWindow : PurchaseTabWindow
{
	public OrderTabWindow(params __Usual[] args) : base(args) { }
}

public class AdditionOrderTabWindow : PurchaseTabWindow
{
	public AdditionOrderTabWindow(params __Usual[] args) : base(args) { }
}

public class TopPurchaseTabWindow : PurchaseTabWindow
{
	public TopPurchaseTabWindow(params __Usual[] args) : base(args) { }
}
