/*
 * Attribute that tags a member with an in-app billing ItemType, set once in the constructor and
 * read-only afterwards.
 */
using System;
using Plugin.InAppBilling;

namespace CalendarWidget.CalendarWidgetApp.Attributes
{
    class InAppPurchaseItemTypeAttribute : Attribute
    {
        public InAppPurchaseItemTypeAttribute(ItemType itemType)
        {
            ItemType = itemType;
        }

        public ItemType ItemType { get; }
    }
}
