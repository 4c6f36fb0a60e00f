/*
 * Maps a grid row object to the value shown for it.
 */
namespace Frontend.Controls.WPF.GridListView
{
    public delegate object GridListDisplayFunc(object row);
}
