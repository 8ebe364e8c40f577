/*
 * Drives the resource list scene: it finds the pointer, list and cardboard toggle entities by tag,
 * wires their events, and turns list selections and toggle presses into LoadResourceRequest and
 * BackRequest events for its owner. Initialize must run first, since every other member uses the
 * entities and services it sets. LoadList swaps in a fresh page provider and fade transition and
 * opens the page holding the requested resource. After the first page load, a camera follower on
 * the list is switched off.
 */
using RalriBex.Vr.Components.Cameras;
using RalriBex.Vr.Components.UI;
using RalriBex.Vr.Components.UI.Buttons;
using RalriBex.Vr.Components.UI.Lists;
using RalriBex.Vr.Extensions;
using RalriBex.Vr.Helpers;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WaveEngine.Framework.Managers;

namespace RalriBex.Vr.Managers.List
{
    public class UiManager
    {
        private IDialogService dialogService;

        private INavigationService navigationService;

        private Game game;

        private CameraManager cameraManager;

        private WaveEngine.Framework.Entity listContainer;

        private WaveEngine.Framework.Entity vrPointer;

        private WaveEngine.Framework.Entity cardboardToggle;

        public event EventHandler<Resource> LoadResourceRequest;

        public event EventHandler BackRequest;

        public void Initialize(EntityManager entityManager, CameraManager cameraManager, Game game)
        {
            this.game = game;
            this.cameraManager = cameraManager;

            // First throws when no entity carries the tag, so the scene must contain all three
            // tagged entities.
            vrPointer = entityManager.FindAllByTag("vrPointer").OfType<WaveEngine.Framework.Entity>().First();
            listContainer = entityManager.FindAllByTag("listContainer").OfType<WaveEngine.Framework.Entity>().First();
            cardboardToggle = entityManager.FindAllByTag("cardboardToggle").OfType<WaveEngine.Framework.Entity>().First();

            // Half opacity is applied to the pointer and all of its children.
            vrPointer.SetOpacity(0.5f);

            RegisterHandlers();

            dialogService = Locator.Instance.Resolve<IDialogService>();
            navigationService = Locator.Instance.Resolve<INavigationService>();
        }

        public async void CheckCardboard()
        {
            // Si no es posible hacer vr
            if (!cameraManager.CanUseCardboard)
            {
                // Scenes are cleared before navigating back, and the warning task is started
                // without being awaited.
                this.game.ClearScenes();
                await navigationService.GoBack();

                dialogService.WarnCardboardNotAvailable().FireAndForget();
            }
        }

        public void LoadList(IEnumerable<Resource> resources, string resourceId)
        {
            var listComponent = listContainer.FindComponent<ListComponent>();
            // The page comes from the resource's index: with page size 6 and the match at index 13
            // it is 13 / 6 = 2, while an id not in the list gives -1 and falls back to page 0.
            if (listComponent != null)
            {
                // Get the page of the element to launch
                int pageToLoad = CollectionHelper.GetPageFor(resources.ToList(), listComponent.PageSize, r => r.Id == resourceId);

                // If not found, start page zero
                if (pageToLoad == -1)
                {
                    pageToLoad = 0;
                }

                // Refresh the list
                listContainer.RemoveComponent<ResourcesPageProvider>();
                // The provider and transition are removed and re-added rather than updated, so the
                // provider carries the new resources and the list's own page size before Load
                // runs.
                listContainer.AddComponent(new ResourcesPageProvider(resources) { PageSize = listComponent.PageSize });
                listContainer.RemoveComponent<FadePageTransition>();
                listContainer.AddComponent(new FadePageTransition() { AnimationLength = 0.5f });
                listComponent.Load(pageToLoad);
            }
        }

        public void MakeUiElementsVisible(bool visible)
        {
            this.cardboardToggle.IsVisible = visible;

            // Whatever visibility is set, the toggle is switched back to Off.
            var toggleComponent = this.cardboardToggle.FindComponent<ToggleButton2dComponent>();
            if (toggleComponent != null)
            {
                toggleComponent.ToggleTo(ToggleStatus.Off);
            }
        }

        private void RegisterHandlers()
        {
            var listComponent = this.listContainer.FindComponent<ListComponent>();
            if (listComponent != null)
            {
                // Each handler is removed before being added, so calling RegisterHandlers again
                // never subscribes it twice.
                listComponent.Focused -= this.ListFocused;
                listComponent.Focused += this.ListFocused;

                listComponent.Unfocused -= this.ListUnfocused;
                listComponent.Unfocused += this.ListUnfocused;

                listComponent.ItemSelected -= this.OnListItemSelected;
                listComponent.ItemSelected += this.OnListItemSelected;

                listComponent.PageLoaded -= this.OnListPageLoaded;
                listComponent.PageLoaded += this.OnListPageLoaded;
            }

            var toggleComponent = this.cardboardToggle.FindComponent<ToggleButton2dComponent>();
            if (toggleComponent != null)
            {
                toggleComponent.ToggleRequest -= this.ToggleCardboardRequest;
                toggleComponent.ToggleRequest += this.ToggleCardboardRequest;
            }
        }

        private void ToggleCardboardRequest(object sender, ToggleStatus requestedStatus)
        {
            (sender as ToggleButton2dComponent)?.ToggleTo(requestedStatus);

            // BackRequest is raised whichever status was requested, after the toggle has been set
            // to it.
            this.BackRequest?.Invoke(sender, new EventArgs());
        }

        private void ListFocused(object sender, EventArgs e)
        {
            // Focus on the list starts the pointer animation and losing focus cancels it, when the
            // pointer has that component.
            this.vrPointer.FindComponent<VrPointerAnimationComponent>(true)?.StartAnimation();
        }

        private void ListUnfocused(object sender, EventArgs e)
        {
            this.vrPointer.FindComponent<VrPointerAnimationComponent>(true)?.CancelAnimation();
        }

        private void OnListItemSelected(object sender, ItemSelectedEventArgs e)
        {
            if (e.ItemValue is Resource resource)
            {
                // Only Resource items are forwarded, with the list container as sender.
                LoadResourceRequest?.Invoke(listContainer, resource);
            }
        }

        // To avoid recenter camera after loading
        private async void OnListPageLoaded(object sender, EventArgs e)
        {
            // Runs once: the handler unsubscribes itself, then after a one-second delay turns off
            // the list's camera follower so the list no longer recenters.
            var listComponent = this.listContainer.FindComponent<ListComponent>();
            if (listComponent == null)
            {
                return;
            }

            listComponent.PageLoaded -= this.OnListPageLoaded;

            if (this.listContainer.TryGetComponent(out CameraFollowerBehavior follower))
            {
                await Task.Delay(1000);
                if (follower != null)
                {
                    follower.Follow = false;
                }
            }
        }
    }
}
