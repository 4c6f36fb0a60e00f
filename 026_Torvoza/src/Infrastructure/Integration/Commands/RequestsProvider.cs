/*
 * Forms a chain of providers that turn an imported domain object into command requests.
 * RegisterRequests handles the item when it is relevant to this link and then always forwards it
 * to the next provider set by SupplementedWith, so every link sees every item. To handle an item,
 * RegisterRequest creates one composite request and asks each single provider in turn. A provider
 * may return nothing, a command, which is added to the composite, or a failure, which is
 * registered in the context. ConsistsOf must be called before RegisterRequests, because
 * SingleRequestProviders stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration.Import.InitialState;

namespace Infrastructure.Integration.Commands
{
    public abstract class RequestsProvider<TDomainObject> : IRequestsProvider
    {
        private IRequestsProvider Next { get; set; }

        public RequestsProvider<TDomainObject> SupplementedWith(IRequestsProvider next)
        {
            Next = next;
            return this;
        }

        private IList<IRequestProviderSingle<TDomainObject>> SingleRequestProviders { get; set; }

        public RequestsProvider<TDomainObject> ConsistsOf(IEnumerable<IRequestProviderSingle<TDomainObject>> singleRequestProviders)
        {
            if (singleRequestProviders == null)
            {
                throw new ArgumentNullException("singleRequestProviders");
            }

            // A list passed in is kept as the same instance, while any other sequence is copied
            // into a new list.
            SingleRequestProviders = singleRequestProviders as IList<IRequestProviderSingle<TDomainObject>> ?? singleRequestProviders.ToList();
            return this;
        }

        /// <summary>
        /// The providers listed one by one (the system import's chains).
        /// </summary>
        public RequestsProvider<TDomainObject> ConsistsOf(params IRequestProviderSingle<TDomainObject>[] singleRequestProviders)
        {
            return ConsistsOf((IEnumerable<IRequestProviderSingle<TDomainObject>>)singleRequestProviders);
        }

        public void RegisterRequests(IDomainObject importedItem, ICommandGenerationContext inContext)
        {
            if (importedItem == null)
            {
                throw new ArgumentNullException("importedItem");
            }

            if (inContext == null)
            {
                throw new ArgumentNullException("inContext");
            }

            if (IsRelevantFor(importedItem))
            {
                // An IsRelevantFor override may accept items of other types, and such items end up
                // here and throw instead of being cast.
                if (!(importedItem is TDomainObject))
                {
                    throw new CommandPipelineException(string.Format("The command provider doesn't match the type of the domain object (\"{0}\").", importedItem.GetType().Name));
                }

                RegisterRequest((TDomainObject)importedItem, inContext);
            }

            // Forwarding happens whether or not this link handled the item, so several providers
            // can contribute requests for the same object.
            if (Next != null)
            {
                Next.RegisterRequests(importedItem, inContext);
            }
        }

        protected virtual bool IsRelevantFor(IDomainObject importedItem)
        {
            return importedItem is TDomainObject;
        }

        protected virtual bool RegisterRequest(TDomainObject importedItem, ICommandGenerationContext inContext)
        {
            var request = CreateCompositeRequest(importedItem);
            bool isRegistered = false;

            foreach (var provider in SingleRequestProviders)
            {
                Maybe<Either<ICommandRequest, ICommandRequestFailure>> eitherOptional = provider.AppliesTo(importedItem, inContext);
                eitherOptional.DoMaybe(eitherCmdOrError =>
                {
                    eitherCmdOrError.OnSuccess(cmd =>
                    {
                        request.AddPartialCommand(cmd);
                        // The composite is registered on the first command, and later commands are
                        // added to the same registered object. For example, providers returning
                        // nothing, cmdA, a failure and cmdB give one registered composite
                        // containing A and B, plus one registered failure.
                        if (!isRegistered)
                        {
                            inContext.Register(request);
                            isRegistered = true;
                        }
                        return true;
                    }).OnFailure(err =>
                    {
                        inContext.RegisterFailure(err);
                    });
                });
            }

            // This is true only when at least one provider returned a command. A composite that
            // received no commands is never registered.
            return isRegistered;
        }

        /// <summary>
        /// Subclasses supply the concrete composite that collects the commands for one domain
        /// object.
        /// </summary>
        protected abstract CommandRequestComposite CreateCompositeRequest(TDomainObject subject);
    }
}
