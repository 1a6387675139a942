/*
 * Defines a sealed DetailedException subclass whose constructor hands its name and value straight
 * to the base constructor.
 */
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Web;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;
using ZalraLix;

internal sealed class NamedPair : DetailedException
{
	public NamedPair(string name, string value) : base(name, value)
	{
	}
}
