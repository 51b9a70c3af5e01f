/*
 * Cross-fades a slideshow of background sprites using two stacked Images that take turns. Update
 * adds frame time to a timer. Each time the timer reaches timePerImage, SetNextImage hands over to
 * the other Image, moves it on top, makes it transparent and gives it a sprite from a freshly
 * shuffled list. While the timer runs, the active Image's alpha follows it, so a fade-in lasts one
 * second whatever timePerImage is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Torrotec.Framework.Controllers
{
	public class BackgroundSwitcherController : MonoBehaviour
	{
		[SerializeField]
		Image imageSwapOne;

		[SerializeField]
		Image imageSwapTwo;

		[SerializeField]
		List<Sprite> backgroundList = new List<Sprite>();

		[SerializeField]
		float timePerImage = 5f;

		int activeImage = 1;
		float timer;

		List<Sprite> backgrounds = new List<Sprite>();

		void Start()
		{
			this.backgrounds = new List<Sprite> (this.backgroundList);

			this.SetInitialImage();
		}

		void SetInitialImage()
		{
			// Ordering by fresh Guids shuffles the list; First then throws if backgroundList was
			// empty.
			this.backgrounds = this.backgrounds.OrderBy(o => Guid.NewGuid()).ToList();

			this.imageSwapOne.transform.SetAsLastSibling();
			this.imageSwapOne.sprite = this.backgrounds.First();
		}

		void Update()
		{
			this.timer += UnityEngine.Time.deltaTime;

			if (this.timer >= this.timePerImage)
			{
				this.SetNextImage();
				this.timer = 0f;
			}

			if (this.activeImage == 1)
			{
				if (this.imageSwapOne.color.a < 1f)
				{
					// Alpha equals the timer: 0.25 s after a switch it is 0.25, and once it
					// reaches 1 the check stops further writes.
					this.imageSwapOne.color = new Color (1, 1, 1, this.timer);
				}
			}
			else
			{
				if (this.imageSwapTwo.color.a < 1f)
				{
					this.imageSwapTwo.color = new Color (1, 1, 1, this.timer);
				}
			}
		}

		void SetNextImage()
		{
			if (this.activeImage == 1)
			{
				this.backgrounds = this.backgrounds.OrderBy(o => Guid.NewGuid()).ToList();

				this.activeImage = 2;
				this.imageSwapTwo.color = new Color (1, 1, 1, 0);
				this.imageSwapTwo.transform.SetAsLastSibling();
				this.imageSwapTwo.sprite = this.backgrounds.First();

				// Takes the second shuffled sprite when the first matches the other Image, unless
				// there is only one sprite.
				if (imageSwapTwo.sprite == imageSwapOne.sprite &&
				    this.backgrounds.Count > 1)
				{
					this.imageSwapTwo.sprite = this.backgrounds.Skip (1).First();
				}
			}
			else
			{
				this.backgrounds = this.backgrounds.OrderBy(o => Guid.NewGuid()).ToList();

				this.activeImage = 1;
				this.imageSwapOne.color = new Color (1, 1, 1, 0);
				this.imageSwapOne.transform.SetAsLastSibling();
				this.imageSwapOne.sprite = this.backgrounds.First();

				if (imageSwapOne.sprite == imageSwapTwo.sprite &&
				    this.backgrounds.Count > 1)
				{
					this.imageSwapOne.sprite = this.backgrounds.Skip (1).First();
				}
			}
		}
	}
}
