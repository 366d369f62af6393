/*
 * Sent on the event bus under ViewDefines.ProMemberPayed when a purchase completes (a paid order or
 * a redeemed code). It carries nothing: receivers reload what they show from the server.
 */
using System;

namespace IxtaVan.Pro.Events
{
    public class ProductPayedEventArgs : EventArgs
    {
    }
}
