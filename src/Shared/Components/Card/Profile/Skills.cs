/*
 * Shows a card listing skills as removable chips and lets the user add new ones through
 * SkillFormDialog. On initialization the list is taken from
 * BlazorCRM.Data.DataService.SkillViewModelData; after that, adding and deleting change that list
 * in place and report the outcome in a snackbar. Skill names act as the key: adding rejects a name
 * already present, and deleting removes the first entry with the given name. The handlers are
 * wired through EventCallback with this component as receiver, so Blazor re-renders the card after
 * each one and the chips update without an explicit StateHasChanged.
 */
using MudBlazor;

using BlazorCRM.Infrastructure;
using BlazorCRM.Model;
using BlazorCRM.Resources;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace BlazorCRM.Shared.Components.Card.Profile;

public class Skills : ComponentBase
{
    #region dependency Area
    [Inject]
    private IDialogService _dialog { get; set; }

    [Inject]
    private ISnackbar _snakBar { get; set; }

    [Inject]
    private IClientPreferenceService _clientPreferenceService { get; set; }

    [Inject]
    private NavigationManager _navigator { get; set; }

    [Inject]
    private ILocalStorageService _localStorage { get; set; }

    [Inject]
    private IStringLocalizer<Resource> _localizer { get; set; }
    #endregion dependency Area

    /// <summary>
    /// Holds the displayed skills; it is replaced in OnInitializedAsync and then changed by the add
    /// and delete handlers.
    /// </summary>
    public IList<SkillViewModel> skills = new List<SkillViewModel>();

    /// <summary>
    /// Shared by every add dialog: clicking the backdrop does not close it, so the user leaves via
    /// the close button, Cancel or Save, and the close button yields a cancelled result.
    /// </summary>
    private DialogOptions _dialogOption = new DialogOptions
    {
        MaxWidth = MaxWidth.Small,
        FullWidth = true,
        BackdropClick = false,
        CloseButton = true
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddAttribute(1, "Style", "height:100%");
        builder.AddAttribute(2, "Elevation", 0);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(6);
                content.AddAttribute(7, "Class", "pb-2");
                content.AddAttribute(8, "Typo", Typo.h6);
                content.AddAttribute(9, "ChildContent", (RenderFragment)(title => title.AddContent(10, _localizer["Skills"].Value)));
                content.CloseComponent();

                content.OpenComponent<MudDivider>(12);
                content.CloseComponent();

                content.OpenComponent<MudItem>(14);
                content.AddAttribute(15, "Class", "mt-5 d-flex flex-row justify-start align-center gap-2 flex-wrap");
                content.AddAttribute(16, "ChildContent", (RenderFragment)(list =>
                {
                    // One chip per skill in list order; the foreach variable is fresh on each
                    // pass, so each close button's lambda captures its own item.
                    foreach (var item in skills)
                    {
                        list.OpenComponent<MudPaper>(17);
                        list.AddAttribute(18, "Outlined", true);
                        list.AddAttribute(19, "Elevation", 5);
                        list.AddAttribute(20, "Class", "py-1 pl-2 rounded-lg d-flex align-center gap-2");
                        list.AddAttribute(21, "ChildContent", (RenderFragment)(paper =>
                        {
                            paper.OpenComponent<MudText>(22);
                            paper.AddAttribute(23, "Style", "font-size:0.8rem;color:#a8afc7");
                            paper.AddAttribute(24, "Typo", Typo.subtitle1);
                            paper.AddAttribute(25, "ChildContent", (RenderFragment)(name => name.AddContent(26, item.SkillName)));
                            paper.CloseComponent();

                            paper.OpenComponent<MudItem>(28);
                            paper.AddAttribute(29, "ChildContent", (RenderFragment)(action =>
                            {
                                action.OpenComponent<MudFab>(30);
                                action.AddAttribute(31, "StartIcon", Icons.Material.Filled.Close);
                                action.AddAttribute(32, "IconSize", Size.Small);
                                action.AddAttribute(33, "Style", "height:auto;width:2rem;background:#ffffff");
                                action.AddAttribute(34, "DropShadow", false);
                                // Deletes by name rather than by object, so if two entries share a
                                // name the first match is removed, which may not be the chip
                                // clicked.
                                action.AddAttribute(35, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSkill(item.SkillName)));
                                action.CloseComponent();
                            }));
                            paper.CloseComponent();
                        }));
                        list.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            card.CloseComponent();

            card.OpenComponent<MudCardActions>(37);
            card.AddAttribute(38, "Class", "d-flex justify-end align-center pb-3");
            card.AddAttribute(39, "ChildContent", (RenderFragment)(actions =>
            {
                // Icon-only button with no text content; it opens the add dialog.
                actions.OpenComponent<MudButton>(40);
                actions.AddAttribute(41, "Color", Color.Info);
                actions.AddAttribute(42, "StartIcon", Icons.Material.Filled.AddCircleOutline);
                actions.AddAttribute(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddSkillViewModelDialog));
                actions.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {

            // Any exception while reading the data source is only written to the console, leaving
            // skills as the empty list it was initialized with.
            skills = BlazorCRM.Data.DataService.SkillViewModelData;

        }
        catch (Exception x)
        {
            Console.WriteLine(x.Message);

        }
    }


    private async Task OpenAddSkillViewModelDialog()
    {
        // Waits until the dialog closes; SkillFormDialog is opened without parameters, so it
        // starts from a new empty SkillViewModel.
        var result = await _dialog.Show<Profile.SkillFormDialog>(_localizer["New_Skill"], _dialogOption).Result;
        if (!result.Canceled)
        {
            var skill = result.Data as SkillViewModel;
            // The duplicate test uses ordinal, case-sensitive string equality: with "SQL" in the
            // list, "SQL" is rejected but "sql" is added.
            var itemexist = skills.Any(c => c.SkillName == skill.SkillName);
            if (!itemexist)
            {
                this.skills.Add(skill);
                _snakBar.Add(_localizer["Item_Added"], Severity.Success);
            }
            else
            {
                _snakBar.Add(_localizer["Skill_Exist"], Severity.Error);
            }



        }
    }


    #region Handle Skill Item Related Action
    /// <summary>
    /// Removes the first skill whose name equals SkillName exactly; if none matches, an error
    /// snackbar is shown instead, and any exception is only logged to the console.
    /// </summary>
    private async Task DeleteSkill(string SkillName)
    {
        try
        {
            var skill = skills
                       .Where(x => x.SkillName == SkillName)
                       .FirstOrDefault();

            if (skill != null)
            {
                skills.Remove(skill);
                _snakBar.Add(_localizer["Item_Deleted"], Severity.Success);
            }
            else
                _snakBar.Add(_localizer["Global_Error"], Severity.Error);
        }
        catch (Exception x)
        {
            Console.WriteLine(x.Message);

        }


    }
    #endregion Handle Skill Item Related Action
}
