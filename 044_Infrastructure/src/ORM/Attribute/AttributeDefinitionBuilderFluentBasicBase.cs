/*
 * Builds a definition through DoBuild once and caches it in a Lazy, unless SetVolatile switches
 * Build to call DoBuild again each time. Build always runs AssertBuilder and then
 * AssertShouldBeVolatile before returning a result.
 */
using System;

namespace Infrastructure.ORM.Attribute
{
  public abstract class AttributeDefinitionBuilderFluentBasicBase<TDefinition,TFluent> : IAttributeDefinitionBuilderFluentBasic<TFluent>
    where TDefinition : class
    where TFluent : AttributeDefinitionBuilderFluentBasicBase<TDefinition,TFluent>
  {
    private Lazy<TDefinition> builder;

    private Func<TDefinition> buildResultGetter;
    protected abstract void AssertShouldBeVolatile();
    protected abstract TDefinition DoBuild();
    protected AttributeDefinitionBuilderFluentBasicBase()
    {
      Invalidate();
      // The lambda reads the builder field when it is called, so while the builder is not volatile
      // a later Invalidate makes the next Build rebuild.
      buildResultGetter = () => builder.Value;
    }

    protected bool IsVolatile { get; set; }

    public TDefinition Build()
    {
      AssertBuilder();
      AssertShouldBeVolatile();
      return buildResultGetter();
    }

    public TFluent SetVolatile()
    {
      IsVolatile = true;
      // From here on the Lazy cache is bypassed, so Invalidate no longer affects Build results.
      buildResultGetter = () => DoBuild();
      return (TFluent) this;
    }

    protected virtual void AssertBuilder()
    {        
    }

    protected void Invalidate()
    {
      builder = new Lazy<TDefinition>(DoBuild);
    }
  }
}
