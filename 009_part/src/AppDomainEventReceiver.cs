/*
 * Holds a support directory path and adds or removes this instance's ResolveAssembly handler on an
 * AppDomain's AssemblyResolve event; removal matches because delegates compare by target and
 * method.
 */
using System;

internal partial class AppDomainEventReceiver
{
    private string strSupportDir;

    public string get_SupportDir()
    {
        return this.strSupportDir;
    }

    public void set_SupportDir(string value)
    {
        this.strSupportDir = value;
    }

    public void HookEvent(AppDomain pSource)
    {
        pSource.AssemblyResolve += new ResolveEventHandler(this.ResolveAssembly);
    }

    public void UnhookEvent(AppDomain pSource)
    {
        pSource.AssemblyResolve -= new ResolveEventHandler(this.ResolveAssembly);
    }
}
