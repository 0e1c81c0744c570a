/*
 * Exposes a fixed profile name as a static field; Install does nothing.
 */
using System.CodeDom;

public class Credentials
{
	public static readonly string profileName = "demo-gamelift-unity";

	public static void Install()
    {
    }
}
