/*
 * Callback carrying the index of the group item clicked.
 */
namespace Brimeto.SCS900.UI
{
    public delegate void ItemClickHandler(int index);
}
