/*
 * Adds files picked in an open dialog to every selected product. The command is enabled only when
 * at least one product is selected and each passes the ArticleUserPermission check. Execute reads
 * the current selection and hands it to AddFileToProducts. That method creates one product file
 * per picked file through ProductFileFactory and passes the list to the base class's
 * OnFilesCreated.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Files;
using Infrastructure.Data;
using Infrastructure.FileService;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.Files.Model;
using IProject = Domain.IProject;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace SYVARO.Files.Commands
{
  public class AddProductFileCommand : AddFileCommand
  {
    public AddProductFileCommand(Mediator scope, IFileServicePreferences preferences, ISqlExecuter executer, IProject project)
      : base(scope, preferences, executer, project)
    {
    }

    public override string Title
    {
      get { return Language.GetLang("LANG_ADD_DOCUMENTS"); }
    }

    public override bool CanExecute(object parameter)
    {
      var products = Scope.For<Product>().Selection.Get();
      if (products.Any())
      {
        // Enum comparison uses underlying values, so a product passes when its
        // ArticleUserPermission is not above Limited; a single failing product disables the
        // command.
        return products.All(p => p.ArticleUserPermission <= ArticleUserPermission.Limited);
      }
      return false;
    }

    public override void Execute(object parameter)
    {
      AddFileToProducts(Scope.For<Product>().Selection.Get().ToList());
    }

    public void AddFileToProducts(IList<Product> products)
    {
      // Select is lazy; the ToList on the next line forces one factory call per picked file, and
      // each call gets the full product list, so two files and three products give two files, each
      // built with all three products.
      var files = OpenDialog().Files.Select(fileInfo => new ProductFileFactory().Create(fileInfo.Name, fileInfo.PathAndFileName, products));
      OnFilesCreated(files.ToList());
    }

    protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
    {
      return new List<IStaticPermissionCheck>
      {
        new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
      };
    }
  }
}
