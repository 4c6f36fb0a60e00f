namespace Galtenix.Client.MainViews.Common.Tabs
{
}
