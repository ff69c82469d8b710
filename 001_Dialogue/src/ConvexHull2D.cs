/*
 * Computes the convex hull of 2D points with a Graham scan and returns it as a Polygon. GetHull
 * copies the input into the static point list and moves the lowest point to index 0 as the anchor.
 * It then gives every other point its polar angle around the anchor and sorts by angle, then by
 * distance. graham_scan reads that shared list, so it only works right after GetHull has filled
 * and sorted it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConvexHull2D {
  const float _180DivPI = 180f / Mathf.PI;
  const int counter_clock_wise = 1;
  const int clock_wise = -1;

  static List<GSPoint2D> point;
  static GSPoint2D anchor;

  public static Polygon GetHull(Vector2[] pnt) {
    if (pnt == null) {
      return null;
    } else if (pnt.Length <= 3) {
      return new Polygon(pnt);
    } else {
      int i, j=0;
      GSPoint2D temp;

      point = new List<GSPoint2D>();
      for (i = 0; i < pnt.Length; i++) {
        point.Add(new GSPoint2D(pnt[i].x, pnt[i].y, 0));

        // Tracks the anchor: the lowest y, and on equal y the lowest x.
        if (point[i].y < point[j].y) {
          j = i;
        } else if (point[i].y == point[j].y) {
          if (point[i].x < point[j].x) {
            j = i;
          }
        }
      }

      temp = point[0];
      point[0] = point[j];
      point[j] = temp;

      anchor = point[0];

      // The anchor keeps angle 0 and distance 0 from itself, so the sort keeps it first.
      for (i = 1; i < point.Count; i++) {
        point[i].angle = cartesian_angle(point[i].x - anchor.x, point[i].y - anchor.y);
      }

      point.Sort(new GSPoint2DCompare(anchor));

      Polygon final_hull;
      graham_scan(out final_hull);

      return final_hull;
    }

  }

  /// <summary>
  /// hull is used as a stack whose top is index 0. A point is pushed when hull[1], hull[0] and the
  /// point turn counter-clockwise. Otherwise the top is popped and the same point is retried, so
  /// collinear middle points are dropped. Vertices come out in reverse of the sorted angular order.
  /// </summary>
  static void graham_scan(out Polygon final_hull) {
    List<GSPoint2D> hull = new List<GSPoint2D>();
    hull.Insert(0, point[0]);
    hull.Insert(0, point[1]);

    int i = 2;
    while (i < point.Count) {
      if (hull.Count > 1) {
        if (orientation(hull[1], hull[0], point[i]) == counter_clock_wise) {
          hull.Insert(0, point[i++]);
        } else {
          hull.RemoveAt(0);
        }
      } else {
        hull.Insert(0, point[i++]);
      }
    }

    final_hull = new Polygon(hull.Count);
    i = 0;
    foreach (GSPoint2D p in hull) {
      final_hull.Add(new Vector2(p.x, p.y));
    }
  }

  /// <summary>
  /// Returns degrees from the positive x axis, from 0 up to 360. For (-1, 1) it gives atan(1/1) =
  /// 45, plus 90, so 135. The origin maps to 0.
  /// </summary>
  static float cartesian_angle(float x, float y) {
    if (x > 0 && y > 0) {
      return Mathf.Atan(y / x) * _180DivPI;
    } else if (x < 0 && y > 0) {
      return Mathf.Atan(-x / y) * _180DivPI + 90;
    } else if (x < 0 && y < 0) {
      return Mathf.Atan(y / x) * _180DivPI + 180;
    } else if (x > 0 && y < 0) {
      return Mathf.Atan(-x / y) * _180DivPI + 270;
    } else if (x == 0 && y > 0) {
      return 90;
    } else if (x < 0 && y == 0) {
      return 180;
    } else if (x == 0 && y < 0) {
      return 270;
    } else {
      return 0;
    }
  }

  static int orientation(GSPoint2D p1, GSPoint2D p2, GSPoint2D p3) {
    return orientation(p1.x, p1.y,
      p2.x, p2.y,
      p3.x, p3.y);
  }

  static int orientation(double x1, double y1,
    double x2, double y2,
    double px, double py) {
    // This is the sign of the cross product of (p2 - p1) and (p - p1). For (0,0), (1,0), (0,1) it
    // is 1*1 - 0*0 = 1, so counter-clockwise. Values within 1e-12 of zero count as collinear and
    // return 0.
    double orientation
      = (x2 - x1) * (py - y1) - (px - x1) * (y2 - y1);

    if (GSPoint2DCompare.is_equal(orientation, 0))
      return (0);

    return (orientation < 0) ? clock_wise : counter_clock_wise;
  }

  /// <summary>
  /// Logs a warning for each pair of identical vertices, once per ordering, and another when the
  /// first vertex equals the last.
  /// </summary>
  void TestForDupes(Polygon silhouette) {
    for (int i=0; i<silhouette.Count; i++) {
      for (int j=0; j<silhouette.Count; j++) {
        if (j != i) {
          if ((silhouette[i] - silhouette[j]).magnitude == 0) {
            Debug.LogWarning(string.Format("Dupes: {0} {1} == {2} {3} (length {4}): SOMETHING IS SERIOUSLY WRONG", i, silhouette[i], j, silhouette[j], silhouette.Count));
          }
        }
      }
    }

    if (silhouette[0] == silhouette[silhouette.Count-1]) {
      Debug.LogWarning(string.Format("{0} {1} last == first: SOMETHING IS SERIOUSLY WRONG", silhouette, silhouette.Count));
    }
  }
}

public class GSPoint2D {
  public float x, y;
  public float angle;

  public GSPoint2D() {
    x = 0;
    y = 0;
    angle = 0;
  }

  public GSPoint2D(float _x, float _y, float _angle) {
    x = _x;
    y = _y;
    angle = _angle;
  }
};

public class GSPoint2DCompare : IComparer<GSPoint2D> {
  private GSPoint2D anchor;
  public GSPoint2DCompare(GSPoint2D _anchor) {
    anchor = _anchor;
  }

  public int Compare(GSPoint2D p1, GSPoint2D p2) {
    int retval;

    if (p1.angle < p2.angle) {
      retval = -1;
    } else if(p1.angle > p2.angle) {
      retval = 1;
    } else if(is_equal(p1, p2) == true) {
      retval = 0;
    } else if(lay_distance((double)anchor.x, (double)anchor.y, (double)p1.x, (double)p1.y) < lay_distance((double)anchor.x, (double)anchor.y, (double)p2.x, (double)p2.y)) {
      retval = -1;
    } else {
      retval = 1;
    }

    return retval;
  }

  public static bool is_equal(GSPoint2D p1, GSPoint2D p2) {
    return ( is_equal((double)p1.x, (double)p2.x) && is_equal((double)p1.y, (double)p2.y) );
  }

  public static bool is_equal(double v1, double v2) {
    return is_equal(v1, v2, 0.000000000001);
  }

  public static bool is_equal(double v1, double v2, double epsilon) {
    double delta = v1 - v2;
    return ((-epsilon) <= delta && delta <= epsilon);
  }

  public static double lay_distance(double x1, double y1, double x2, double y2) {
    double delta_x = x1 - x2;
    double delta_y = y1 - y2;

    return (delta_x * delta_x) + (delta_y * delta_y);
  }

};
