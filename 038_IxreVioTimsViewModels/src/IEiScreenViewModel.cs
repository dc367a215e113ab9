/*
 * Pairs an EiScreenDefinition with the list of field view models for it, and lets the screen be
 * reset from a given definition.
 */
using IxreVio.Tims.Models;
using System.Collections.Generic;

namespace IxreVio.Tims.ViewModels
{
	public interface IEiScreenViewModel
	{
		List<EisFieldViewModel> Fields { get; set; }
		EiScreenDefinition Screen { get; set; }
		void ResetScreen(EiScreenDefinition eiScreen);
	}
}
