#!/usr/bin/env bash
# Builds the updater, then runs it as its users do, on real files in a temporary folder: three cases,
# each 3 s long because of the program's pause.
cd "$(dirname "$0")/.." && dotnet build src -v q -nologo || exit 1
t=$(mktemp -d) && trap 'rm -rf "$t"' EXIT
stamp='^[^ ]+ [0-9:]+( [AP]M)? - '
passed=0 failed=0 bad=0
run() { dotnet src/bin/Debug/net10.0/CommandLine.dll "$@" >"$t/out"; echo $? >"$t/rc"; }
expect() { eval "$1" || { echo "  not true: $1"; bad=1; }; }
finish() { if ((bad)); then echo "FAIL $1"; ((failed++)); else echo "ok $1"; ((passed++)); fi; bad=0; }
text() { sed -E "s/$stamp//" "$1"; }

d=$t/1 && mkdir $d && echo new1 >$d/a.new && echo new2 >$d/b.new && echo old >$d/a
run "$d/a.new?$d/b.new" "$d/a?$d/b" "" "$d/log"
expect '[ "$(cat $d/a)" = new1 ] && [ ! -e $d/a.new ] && [ "$(cat $d/b)" = new2 ] && [ ! -e $d/b.new ]'
expect '[ "$(text $d/log)" = "$(printf "%s\n" "start Update" $d/a.new $d/a $d/b.new $d/b)" ]'
expect '! grep -Evq "$stamp" $d/log && diff <(text $d/log) $t/out'
finish update

d=$t/2 && mkdir $d && echo c >$d/c.new && printf '#!/bin/sh\ntouch %s/launched\n' $d >$d/go.sh && chmod +x $d/go.sh
run "$d/missing?$d/c.new" "$d/m?$d/c" "$d/go.sh" "$d/log"
for i in 1 2 3 4 5; do [ -e $d/launched ] && break; sleep 1; done
expect '[ -e $d/launched ] && [ -e $d/c.new ] && [ ! -e $d/c ]'
expect 'text $d/log | sed -n 2p | grep -qF "$d/missing" && [ "$(text $d/log | sed 2d)" = "$(printf "%s\n" "start Update" "start Launch")" ]'
finish "failing file, then launch"

d=$t/3 && mkdir $d && echo e >$d/e.new
run "$d/e.new" "$d/e" ""
expect '[ "$(cat $t/rc)" = 1 ] && [ "$(ls $d)" = e.new ]'
finish "too few arguments"

echo "$passed passed, $failed failed"
((failed == 0))
