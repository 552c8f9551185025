/*
 * The command GameContext binds to RequestPurchaseProductSignal. Nothing sends that signal, and the
 * command does nothing: the store's buy buttons buy through StoreManager.
 */
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
    public class RequestPurchaseProductCommand : Command
    {
    }
}
