/*
 * Each provider builds one composite request for a relevant domain object from its single-request
 * providers and registers it with the generation context. It then always forwards the object to
 * the next provider, so several providers can contribute requests for the same object. Setup runs
 * through ConsistsOf and SupplementedWith, both of which return the provider for fluent use.
 * ConsistsOf must be called before any registration, because RegisterRequest iterates
 * SingleRequestProviders, which is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration;
using Integration.Import.InitialState;

namespace Infrastructure.Integration.Commands
{
    /// <summary>
    /// Abstract class for Command providers, encapsulates ChainOfResponsibility for creating Command for given model.
    /// If one provider can't create Command, then next provider in chain will try to create it.
    /// </summary>
    public abstract class RequestsProvider<TDomainObject> : IRequestsProvider
    {
        protected abstract CommandRequestComposite CreateCompositeRequest(
            TDomainObject subject);

        private IRequestsProvider Next { get; set; }

        public RequestsProvider<TDomainObject> SupplementedWith(IRequestsProvider next)
        {
            Next = next;
            return this;
        }

        private IList<IRequestProviderSingle<TDomainObject>> SingleRequestProviders { get; set; }

        public RequestsProvider<TDomainObject> ConsistsOf(IEnumerable<IRequestProviderSingle<TDomainObject>> singleRequestProviders)
        {
            if (singleRequestProviders == null) throw new ArgumentNullException("singleRequestProviders");
            // An incoming IList is kept as is rather than copied, so later changes the caller
            // makes to it are seen here; other sequences are copied with ToList.
            SingleRequestProviders = singleRequestProviders as IList<IRequestProviderSingle<TDomainObject>>
                ?? singleRequestProviders.ToList();

            return this;
        }

        public void RegisterRequests(IDomainObject importedItem, ICommandGenerationContext inContext)
        {
            if (importedItem == null) throw new ArgumentNullException("importedItem");
            if (inContext == null) throw new ArgumentNullException("inContext");

            if (IsRelevantFor(importedItem))
            {
                // IsRelevantFor can be overridden to accept other types, so the type is rechecked
                // and a mismatch throws CommandPipelineException instead of failing at the cast.
                if (!(importedItem is TDomainObject))
                    throw new CommandPipelineException(
                        string.Format("The command provider doesn't match the type of the domain object (\"{0}\").",
                            importedItem.GetType().Name));

                RegisterRequest((TDomainObject) importedItem, inContext);
            }

            // Forwarding happens whether or not this provider handled the item.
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
            // The composite is registered only on its first successful partial command, so an item
            // for which no single provider yields a command registers nothing, though failures are
            // still recorded.
            var isRegistered = false;

            foreach (var itemProvider in SingleRequestProviders)
            {
                // Each single provider returns nothing when it does not apply, otherwise either a
                // command or a failure.
                Maybe<Either<ICommandRequest, ICommandRequestFailure>> resultMayBe = 
                    itemProvider.ApppliesTo(importedItem, inContext);

                resultMayBe.DoMaybe(eitherCmdOrError =>
                    eitherCmdOrError
                        .OnSuccess(cmd =>
                        {
                            request.AddPartialCommand(cmd);
                            if (!isRegistered)
                            {
                                // Register runs once per item even when several providers add
                                // commands; later parts are added to the composite object already
                                // registered.
                                inContext.Register(request);
                                isRegistered = true;
                            }
                            return true;
                        })
                        .OnFailure(err => { inContext.RegisterFailure(err); }));
            };

            // Tells overriding code whether anything was registered; RegisterRequests ignores this
            // value.
            return isRegistered;
        }
    }
}
