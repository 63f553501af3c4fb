#!/usr/bin/env python3
"""Stand-in for the payment platform that the maker's payment library (stubs/EvmetorPayCore) posts to (site
Web.config EvmetorPayApi). As a payment stand-in it pays and confirms nothing: every request is recorded and
refused with {"tradeflag": 2, "merchant_name": "", "message": "..."} (for interface_type 8: the merchant number is
not registered). A body that is not JSON gets HTTP 400.

  POST <any path>  -> refusal as above; the request is appended to the log (JSON: time, path, body)
  GET  <any path>  -> JSON list of the recorded requests, oldest first.

Settings (environment): PAYPLATFORM_PORT (8095), PAYPLATFORM_LOG (sent.log beside this file).
"""
import json
import os
import threading
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
PORT = int(os.environ.get("PAYPLATFORM_PORT", "8095"))
LOG = os.environ.get("PAYPLATFORM_LOG", os.path.join(HERE, "sent.log"))
LOCK = threading.Lock()


class Handler(BaseHTTPRequestHandler):
    def _answer(self, code, obj):
        data = json.dumps(obj, ensure_ascii=False).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        raw = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8", "replace")
        try:
            body = json.loads(raw)
        except ValueError:
            self._answer(400, {"error": "body is not JSON"})
            return
        with LOCK, open(LOG, "a", encoding="utf-8") as f:
            f.write(json.dumps({"time": datetime.now().isoformat(), "path": self.path, "body": body}, ensure_ascii=False) + "\n")
        message = "merchant not registered" if body.get("interface_type") == 8 else "refused"
        self._answer(200, {"tradeflag": 2, "merchant_name": "", "message": message})

    def do_GET(self):
        with LOCK:
            lines = open(LOG, encoding="utf-8").read().splitlines() if os.path.exists(LOG) else []
        self._answer(200, [json.loads(line) for line in lines if line.strip()])

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
