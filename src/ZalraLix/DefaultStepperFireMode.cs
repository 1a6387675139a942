/*
 * Stepper fire modes One and Multiple start at 1, so default(DefaultStepperFireMode) matches
 * neither name.
 */
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix
{
	[SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
	public enum DefaultStepperFireMode
	{
		[ZalraLix.UI.Ld("OneCh")]
		One = 1,
		[ZalraLix.UI.Ld("MultiCh")]
		Multiple = 2,
	}
}
