/*
 * Base class for a UI screen that is driven by show and hide transitions. Show and Hide turn off
 * the parent canvas's GraphicRaycaster, run the virtual hooks and call the subclass's DoShow or
 * DoHide. The subclass must later call OnScreenAppeared, which turns raycasting back on, or
 * OnScreenDisappeared, which passes the canvas to
 * ScreenNavigator.current.DisableCanvasIfNotActive. The canvas and the raycaster are looked up on
 * first use and then cached.
 */
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace EasyScreenTransitions {
	public abstract class GUIScreen : MonoBehaviour {
		private Canvas _parentCanvas;

		public Canvas parentCanvas
		{ 
			get {
			    return _parentCanvas ?? 
                        (_parentCanvas = transform.GetComponentInParentOnlyAlways<Canvas>());
			}
		}

		private GraphicRaycaster _graphicRaycaster;
		
		public GraphicRaycaster graphicRaycaster
		{ 
			get {
			    return _graphicRaycaster ?? (_graphicRaycaster = parentCanvas.GetComponent<GraphicRaycaster>());
			}
		}

		private bool _alreadyDisplayed;

		protected RectTransform rectTransform {
			get { return (RectTransform) transform; }
		}

		protected virtual void OnAnimationWillStart(object parameter) { }

		protected virtual void OnFirstLoad() { }
		protected virtual void OnAppearing(object objParam) { }
		protected virtual void OnDisappearing() { }
		protected virtual void OnAppeared() { }
		protected virtual void OnDisappeared() { }

		protected abstract void DoShow(bool isNavBack);
		protected abstract void DoHide(bool isNavBack);
		
		protected virtual void Awake() { }
		protected virtual void Start() { }

		/// <summary>
		/// UI raycasts on the canvas stay off until OnScreenAppeared runs. OnFirstLoad fires only
		/// on the first Show of each instance, before the animation hooks.
		/// </summary>
		public void Show(object parameter, bool isNavBack) {
			
			if (graphicRaycaster != null) {
			    graphicRaycaster.enabled = false;
			}

			if (!_alreadyDisplayed) {
				OnFirstLoad();
				_alreadyDisplayed = true;
			}

			OnAnimationWillStart(parameter);
			DoShow(isNavBack);
			OnAppearing(parameter);
		}

		public void Hide(bool isNavBack) {
            if (graphicRaycaster != null) {
                graphicRaycaster.enabled = false;
            }

			OnDisappearing();
			DoHide(isNavBack);
		}

		protected void OnScreenAppeared() {
            if (graphicRaycaster != null) {
                graphicRaycaster.enabled = true;
            }

			OnAppeared();
		}

		/// <summary>
		/// Raycasting is not turned back on here, so the raycaster stays disabled after a hide.
		/// </summary>
		protected void OnScreenDisappeared() {
			OnDisappeared();
			ScreenNavigator.current.DisableCanvasIfNotActive(parentCanvas);
		}
	}
}
