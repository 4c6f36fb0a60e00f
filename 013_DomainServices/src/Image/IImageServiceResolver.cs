/*
 * Finds the image service that handles a given parametric item type.
 */
using System;

namespace Domain.Services.Image
{
	public interface IImageServiceResolver
	{
		IImageService GetServiceFor(Type dbParametricItem);
	}
}
