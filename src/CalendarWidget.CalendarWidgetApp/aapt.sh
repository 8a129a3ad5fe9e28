#!/bin/sh
# Runs Debian's aapt on AndroidManifest.xml + Resources/ (names lower-cased as aapt wants) and writes R.java as $1/Resource.g.cs.
set -e
o=$1
rm -rf "$o/res"
for f in Resources/*/*; do
  d="$o/res/$(basename "$(dirname "$f")")"
  mkdir -p "$d"
  cp "$f" "$d/$(basename "$f" | tr A-Z a-z)"
done
aapt package -f -m -J "$o" -M AndroidManifest.xml -S "$o/res" -I /usr/share/android-framework-res/framework-res.apk --auto-add-overlay
ls Resources/layout | sed 's/\.xml$//' | awk '
NR == FNR { n[tolower($0)] = $0; next }
FNR == 1 { print "namespace CalendarWidget.CalendarWidgetApp {\n    public partial class Resource {" }
/final class/ { c = toupper(substr($5, 1, 1)) substr($5, 2); k = c ~ /^(Drawable|Id|Layout|Plurals|String|Style)$/; if (k) print "        public partial class " c " {"; next }
k && /int / { split($5, a, "="); print "            public const int " (c == "Layout" && a[1] in n ? n[a[1]] : a[1]) " = " a[2]; next }
k && /}/ { print "        }"; k = 0 }
END { print "    }\n}" }' - "$o/com/belmevo/calendarwidgetapp/R.java" > "$o/Resource.g.cs"
