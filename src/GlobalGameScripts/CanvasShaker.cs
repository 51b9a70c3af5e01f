using UnityEngine;
using Zenject;

namespace GlobalGameScripts
{
    public class CanvasShaker : MonoBehaviour
    {
        [Inject] private IGlobalGameController globalGameController;

        [SerializeField] private float ShakeAmount;
        [SerializeField] private float DecreaseFactor;
        [SerializeField] private float Speed;

        private Vector3 moveTowards;
        private Vector3 startPosition;
        private float shake;
        private bool isPositive;
        
        private void Start()
        {
            startPosition = transform.localPosition;
            
            globalGameController.PenaltyEvent += StartShaking;
        }

        private void StartShaking()
        {
            // A random starting side, so consecutive shakes do not always begin to the same side.
            isPositive = Random.value >= 0.5f;
            shake = ShakeAmount;
            NewMoveTowardsPoint();
        }

        private void NewMoveTowardsPoint()
        {
            // Targets alternate sides of startPosition, and the distance drops by DecreaseFactor
            // at each arrival; e.g. ShakeAmount 10 with DecreaseFactor 2 gives swings of 10, 8, 6,
            // 4 and 2, then back to startPosition.
            moveTowards = Vector3.right * Mathf.Max(shake, 0f);
            moveTowards = isPositive ? startPosition + moveTowards : startPosition - moveTowards;
            isPositive = !isPositive;
        }

        private void Update()
        {
            // Idle once shake reaches zero and the canvas is back at startPosition; a new penalty
            // restarts the shake at ShakeAmount.
            if (shake <= 0f && transform.localPosition == startPosition)
            {
                return;
            }

            float moveDistance = Speed * Time.deltaTime;
            gameObject.transform.localPosition = Vector3.MoveTowards(gameObject.transform.localPosition, moveTowards, moveDistance);

            // A 0.01 tolerance counts the target as reached.
            if (Vector3.Distance(gameObject.transform.localPosition, moveTowards) < 0.01f)
            {
                shake -= DecreaseFactor;
                NewMoveTowardsPoint();
            }
        }
    }
}
