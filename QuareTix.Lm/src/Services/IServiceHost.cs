/*
 * Declares a host whose generic resolve, configure and subscribe methods are each constrained to
 * ModelBase types, plus Dispose.
 */
using System;
using NwbqDLYCsRhOH9WR9Xh;
using Machine;

namespace Services
{
	internal interface IServiceHost
	{
		void Resolve2<TModel>(TModel model) where TModel : ModelBase;

		void Configure<TModel>(Action<TModel> configure) where TModel : ModelBase;

		void Subscribe<TModel>(Action<TModel> handler) where TModel : ModelBase;

		void Dispose();
	}
}
