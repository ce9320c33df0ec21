/*
 * Builds a flat convex outline of the object's footprint, spaces anchor points evenly along it and
 * snaps them onto the NavMesh. The outline is the hull of all child mesh vertices projected to y =
 * 0, or an eight-point rectangle from the bounds when there are no vertices. Bounds, outline and
 * anchors are cached on first read until ResetCache; sampledPositions resamples on every read, and
 * ResetCache leaves its list alone.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

public class NavMeshHelper : MonoBehaviour {

    private Bounds calculatedBounds;
    private bool isCalculated;

    private List<Vector3> calculatedPerimiter;
    private List<Vector3> calculatedAnchors;

    public float CheckpointSectorSize = 1f;
    public float MinSteps = 8f;
    /// <summary>
    /// Reused for every sample and returned by reference, so a list a caller holds changes on the
    /// next sample.
    /// </summary>
    private List<Vector3> lastSampledPositions = new List<Vector3>();

    public void ResetCache() {
        isCalculated = false;
        calculatedAnchors = null;
        calculatedPerimiter = null;
    }

    public Bounds bounds {
        get {
            if (isCalculated) {
                return calculatedBounds;
            }

            isCalculated = true;
            calculatedBounds = new Bounds(transform.position, Vector3.zero);

            foreach (var renderer in GetComponentsInChildren<Renderer>()) {
                calculatedBounds.Encapsulate(renderer.bounds);
            }

            foreach (var collider in GetComponentsInChildren<Collider>()) {
                calculatedBounds.Encapsulate(collider.bounds);
            }

            // With no renderers or colliders the box stays near zero size, so it is widened to a
            // unit cube around the pivot.
            if (calculatedBounds.extents.magnitude < 0.1f) {
                calculatedBounds.extents = Vector3.one * 0.5f;
            }

            return calculatedBounds;
        }
    }

    private List<Vector3> perimiter {
        get {
            if (calculatedPerimiter != null) {
                return calculatedPerimiter;
            }
            
            calculatedPerimiter = new List<Vector3>();

            var points = new List<Vector3>();
            var ignoreAxis = new Vector3(1f, 0f, 1f);

            foreach (var meshFilter in GetComponentsInChildren<MeshFilter>()) {
                foreach (var point in meshFilter.mesh.vertices) {
                    var position = Vector3.Scale(ignoreAxis, meshFilter.transform.TransformPoint(point));

                    var alreadyExistsInList = false;

                    foreach (var other in points) {
                        // Vertices within about 0.032 units (squared 0.001) of a kept point are
                        // skipped; the linear search makes this pass quadratic in vertex count.
                        if ((other - position).sqrMagnitude < 0.001f) {
                            alreadyExistsInList = true;
                            break;
                        }
                    }

                    if (!alreadyExistsInList) {
                        points.Add(position);
                    }
                }
            }
            
            if (points.Count == 0) {
                // The fallback spans half the bounds extents: extents (2, 1, 4) put corners and
                // edge midpoints at ±1 in x and ±2 in z.
                var extents = bounds.extents * 0.5f;

                var offsets = new[] { new Vector3(-1f, 0f, -1f), new Vector3(-1f, 0f, 0f), new Vector3(-1f, 0f, 1f), new Vector3(0f, 0f, 1f), 
                    new Vector3(1f, 0f, 1f), new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, -1f), new Vector3(0f, 0f, -1f) };

                foreach (var offset in offsets) {
                    calculatedPerimiter.Add(Vector3.Scale(ignoreAxis, bounds.center + Vector3.Scale(extents, offset)));
                }

                return calculatedPerimiter;
            }

            // Graham scan: the leftmost point lies on the hull and serves as the pivot for sorting
            // the rest by turning direction.
            var firstPoint = points.OrderBy(v => v.x).First();
            points.Remove(firstPoint);

            var comparer = new RotateComparer(firstPoint);

            var orderedPoints = points.OrderBy(v => v, comparer);

            var result = new List<Vector3>();
            result.Add(firstPoint);
            result.Add(orderedPoints.First());
            foreach (var point in orderedPoints.Skip(1)) {
                // Drops the last hull point while reaching the new point would make a positive
                // turn, which keeps the chain convex.
                while (RotateComparer.CheckRotation(result[result.Count - 2], result[result.Count - 1], point) > 0f) {
                    result.RemoveAt(result.Count - 1);
                }

                result.Add(point);
            }

            calculatedPerimiter = result;

            return calculatedPerimiter;
        }
    }

    private List<Vector3> anchors {
        get {
            if (calculatedAnchors != null) {
                return calculatedAnchors;
            }

            calculatedAnchors = new List<Vector3>();

            var totalLength = 0f;

            var previousPos = perimiter[perimiter.Count - 1];

            foreach (var pos in perimiter) {
                totalLength += (previousPos - pos).magnitude;
                previousPos = pos;
            }

            // A length of 10 with sector size 1 gives 10 sections of 1; a length of 4 gives max(8,
            // 4) = 8 sections of 0.5.
            var steps = Mathf.Max(MinSteps, Mathf.Ceil(totalLength / CheckpointSectorSize));
            var sectionLength = totalLength / steps;

            var toNext = sectionLength;

            previousPos = perimiter[perimiter.Count - 1];

            foreach (var pos in perimiter) {
                var length = (pos - previousPos).magnitude;

                var remaining = length;

                // For an edge of 2.5 with toNext 1 and sections of 1, anchors land at t = 0.4 and
                // 0.8, then toNext becomes 0.5 for the next edge. Zero-length edges never enter
                // the loop.
                while (remaining > toNext) {
                    remaining -= toNext;

                    toNext = sectionLength;
                    calculatedAnchors.Add(Vector3.Lerp(previousPos, pos, 1f - remaining / length));
                }

                toNext -= remaining;
                previousPos = pos;
            }

            // The strict comparison can miss an anchor landing exactly at the loop end; the final
            // point fills that one gap.
            if (calculatedAnchors.Count < steps) {
                calculatedAnchors.Add(perimiter[perimiter.Count - 1]);
            }


            return calculatedAnchors;
        }
    }

    public List<Vector3> sampledPositions {
        get {
            lastSampledPositions.Clear();
            var sampledPos = new NavMeshHit();

            foreach (var pos in anchors) {
                // Anchors with no NavMesh within 1 unit are dropped, so the list may be shorter
                // than anchors or empty.
                if (!NavMesh.SamplePosition(pos, out sampledPos, 1f, NavMesh.AllAreas)) {
                    continue;
                }

                lastSampledPositions.Add(sampledPos.position);
            }

            return lastSampledPositions;
        }
    }

    public List<Vector3> cachedSampledPositions {
        get {
            // An empty list counts as not cached, so an object with no nearby NavMesh resamples on
            // each read.
            if (lastSampledPositions.Count == 0) {
                return sampledPositions;
            }

            return lastSampledPositions;
        }
    }

    public void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        foreach (var pos in cachedSampledPositions) {
            Gizmos.DrawSphere(pos, 0.1f);
        }

        Gizmos.color = Color.white;
        var prevPos = perimiter[perimiter.Count - 1];
        foreach (var pos in perimiter) {
            Gizmos.DrawLine(prevPos, pos);
            prevPos = pos;
        }
        foreach (var pos in anchors) {
            Gizmos.DrawSphere(pos, 0.1f);
        }
    }

    public class RotateComparer : IComparer<Vector3> {
        private Vector3 basePoint;
        
        public RotateComparer(Vector3 basePoint) {
            this.basePoint = basePoint;
        }

        public int Compare(Vector3 a, Vector3 b) {
            // Puts a before b when the base→a→b turn is negative; collinear points compare equal.
            var rotate = CheckRotation(basePoint, a, b);

            if (rotate < 0f) {
                return -1;
            } else if (rotate > 0f) {
                return 1;
            } else {
                return 0;
            }
        }

        public static float CheckRotation(Vector3 a, Vector3 b, Vector3 c) {
            // This is the sign of the XZ cross product of a→b and b→c: a = (0,0,0), b = (1,0,0), c
            // = (1,0,1) gives 1·1 − 0·0 = 1.
            return (b.x - a.x) * (c.z - b.z) - (b.z - a.z) * (c.x - b.x);
        }   
    }

}
